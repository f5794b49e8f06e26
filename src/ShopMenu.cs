/*
 * Runs the shop's main screen, where six category buttons each open the shared shop item menu on
 * their own tab. Awake runs once, setting the localized labels and wiring the button listeners.
 * Open loads the category background sprites, refreshes the gold and gem sale banners, shows the
 * menu and plays the opening sound. BackClicked drops those sprites and hides the menu, so Open
 * must run again before the icons have images.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenu : Menu
{
	public Button backBtn;
	public Button heroesBtn;
	public Button goldBtn;
	public Button gemsBtn;
	public Button chestsBtn;
	public Button specialPackBtn;
	public Button trainingPackBtn;

	public Image heroesBtnIcon;
	public Image goldBtnIcon;
	public Image gemsBtnIcon;
	public Image chestsBtnIcon;
	public Image specialPackBtnIcon;
	public Image trainingPackBtnIcon;

	public TextMeshProUGUI lblTitle;
	public TextMeshProUGUI lblHeroes;
	public TextMeshProUGUI lblGold;
	public TextMeshProUGUI lblGems;
	public TextMeshProUGUI lblChests;
	public TextMeshProUGUI lblSpecialPacks;
	public TextMeshProUGUI lblTrainingPacks;

	public GameObject goldSaleObj;
	public GameObject gemSaleObj;
	public TextMeshProUGUI goldSaleObjTxt;
	public TextMeshProUGUI gemSaleObjTxt;

	// Use this for initialization
	void Awake()
	{
		//set text
		lblTitle.text = Localization.Instance.GetText("ShopDlg.Title");
		lblHeroes.text = Localization.Instance.GetText("ShopDlg.Heroes");
		lblGold.text = Localization.Instance.GetText("ShopDlg.Gold");
		lblGems.text = Localization.Instance.GetText("ShopDlg.Gems");
		lblChests.text = Localization.Instance.GetText("ShopDlg.Chests");
		lblSpecialPacks.text = Localization.Instance.GetText("ShopDlg.SpecialPacks");
		lblTrainingPacks.text = Localization.Instance.GetText("ShopDlg.TrainingPacks");
		goldSaleObjTxt.text = Localization.Instance.GetText("CharacterSkin.OnSale");
		gemSaleObjTxt.text = Localization.Instance.GetText("CharacterSkin.OnSale");

		backBtn.onClick.AddListener(BackClicked);
		heroesBtn.onClick.AddListener(HeroesClicked);
		goldBtn.onClick.AddListener(GoldClicked);
		gemsBtn.onClick.AddListener(GemsClicked);
		chestsBtn.onClick.AddListener(ChestsClicked);
		specialPackBtn.onClick.AddListener(SpecialPacksClicked);
		trainingPackBtn.onClick.AddListener(TrainingPacksClicked);
	}

	public void Open()
	{
		// Sprites are loaded on every Open and released in BackClicked, so the icons only hold
		// them while the menu is open.
		heroesBtnIcon.sprite = ResourcesHelper.Load<Sprite>("UI/Store/storeBG_heroes");
		goldBtnIcon.sprite = ResourcesHelper.Load<Sprite>("UI/Store/storeBG_gold");
		gemsBtnIcon.sprite = ResourcesHelper.Load<Sprite>("UI/Store/storeBG_gems");
		chestsBtnIcon.sprite = ResourcesHelper.Load<Sprite>("UI/Store/storeBG_chests");
		specialPackBtnIcon.sprite = ResourcesHelper.Load<Sprite>("UI/Store/storeBG_specialPacks");
		trainingPackBtnIcon.sprite = ResourcesHelper.Load<Sprite>("UI/Store/storeBG_trainingPacks");

		// Banners are refreshed before Show so the menu appears with the current sale state.
		UpdateSaleEvent();

		Show();

		SoundManager.PlaySFX(AudioEffectType.UI_OPENSHOP, 1.0f);
	}

	public override void BackClicked()
	{
		// Clearing the references lets the loaded sprites be freed while the menu is hidden; Open
		// reloads them next time.
		heroesBtnIcon.sprite = null;
		goldBtnIcon.sprite = null;
		gemsBtnIcon.sprite = null;
		chestsBtnIcon.sprite = null;
		specialPackBtnIcon.sprite = null;
		trainingPackBtnIcon.sprite = null;

		Hide();
	}

	//if there are any gold/gems currency on sale, show banner
	void UpdateSaleEvent()
	{
		// Both banners start hidden so that a sale that ended since the last open does not stay
		// visible; each is turned back on only if its group has at least one active event.
		goldSaleObj.SetActive(false);
		gemSaleObj.SetActive(false);

		List<SKUShopSaleEvent> itemList = new List<SKUShopSaleEvent>();

		// For example, two active gold sale events and none for gems shows only the gold banner.
		itemList = SKUSettings.Instance.GetActiveSaleEvents(ShopSaleGroup.Gold);
		if (itemList.Count > 0)
		{
			goldSaleObj.SetActive(true);
		}

		itemList = SKUSettings.Instance.GetActiveSaleEvents(ShopSaleGroup.Gems);
		if (itemList.Count > 0)
		{
			gemSaleObj.SetActive(true);
		}
	}


	/// <summary>
	/// Each category handler opens the same shop item menu and differs only in the tab it passes;
	/// this menu is not hidden here.
	/// </summary>
	void HeroesClicked()
	{
		Menus.Instance.shopItemMenu.Open(ShopTab.Heroes);
	}

	void GoldClicked()
	{
		Menus.Instance.shopItemMenu.Open(ShopTab.Gold);
	}

	void GemsClicked()
	{
		Menus.Instance.shopItemMenu.Open(ShopTab.Gems);
	}

	void ChestsClicked()
	{
		Menus.Instance.shopItemMenu.Open(ShopTab.Chests);
	}

	void SpecialPacksClicked()
	{
		Menus.Instance.shopItemMenu.Open(ShopTab.SpecialPack);
	}

	void TrainingPacksClicked()
	{
		Menus.Instance.shopItemMenu.Open(ShopTab.TrainingPack);
	}
}
