/*
 * Lists one hero's skins. Open sets the title and banner, shows the dialog, destroys any old panes
 * under grid, then builds one pane per skin, sorted by skin type, and draws them. Panes call
 * RefreshSkinPaneDisplay after equipping, so the states of all panes update together.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Linq;

public class CharacterSkinsDialog : Menu
{
	public TextMeshProUGUI titleTxt;
    public TextMeshProUGUI blurbTxt;
	public CharacterSkinPane skinPanePrefab;
	public GameObject grid;
	public Button backBtn;
	public Image bannerImg;

	List<CharacterSkinPane> skinPanes;
	Hero hero;

	void Awake()
	{
		backBtn.onClick.AddListener(BackClicked);
	}

	void OnEnable()
	{
		GameController.Instance.SetStateOfCharacterPreview(true);
	}

	void OnDisable()
	{
		if (GameController.Instance != null)
			GameController.Instance.SetStateOfCharacterPreview(false);
	}

    public void Open(Hero hero)
	{
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

  		this.hero = hero;
        titleTxt.text = hero.Name;

	    blurbTxt.text = Localization.Instance.GetText("CharacterSkin.GraphicalChangeOnly");

		bannerImg.sprite = DataAsset.Instance.def.globalAssets.rarityBannerSprites[(int)hero.Rarity];

		Show();

		// Destroy takes effect at the end of the frame, so old panes stay under grid until then,
		// alongside the new ones.
		ClearSkinPanes();
		CreateSkinPanes();
		RefreshSkinPaneDisplay();
    }

	void ClearSkinPanes()
	{
		foreach (Transform child in grid.transform)
		{
			Destroy(child.gameObject);
		}
	}

	void CreateSkinPanes()
	{
        List<Skin> skins = hero.GetSkinsToChooseFromOrPurchase();
		// Sorting by the skin enum's value gives a fixed order regardless of how the hero returns
		// the list.
		skins = skins.OrderBy(o => o.skinType).ToList();

         skinPanes = new List<CharacterSkinPane>();

		foreach (Skin skin in skins)
		{
			CharacterSkinPane pane = Instantiate(skinPanePrefab);
			pane.transform.SetParent(grid.transform, false);
			pane.InitPane(skin);

			skinPanes.Add(pane);
		}
	}

	/// <summary>
	/// Requires CreateSkinPanes to have run, since skinPanes is only set there.
	/// </summary>
	public void RefreshSkinPaneDisplay()
	{
		foreach (CharacterSkinPane pane in skinPanes)
		{
			pane.UpdateVis();
		}
	}

	public override void BackClicked()
	{
		Hide();
	}
}
