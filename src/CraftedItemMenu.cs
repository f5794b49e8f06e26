/*
 * Shows a newly crafted item and offers three ways out: keep, sell or equip. SetObject fills the
 * visuals and plays the entry animation. The first click on the screen then plays the animation
 * that moves to the menu. Selling goes through the shared confirm dialog, whose events this menu
 * subscribes to only while the question is open. Equipping either passes a list of eligible heroes
 * to the unit chooser, or opens the tower menu for items that are not EquippableItem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Secure;

public class CraftedItemMenu : Menu 
{

	public Button backBtn;
	public ObjectPaneVis objectPaneVis;
	public CraftableItemDisplayPanel itemDisplayPanel;
	public Button keepBtn;
	public Button sellBtn;
	public Button equipBtn;
	public Animator animator;
	public Button fullScreenBtn;

    public Image itemImg;
    public TMPro.TextMeshProUGUI itemLevelTxt;
	
    public TMPro.TextMeshProUGUI lblKeep;
    public TMPro.TextMeshProUGUI lblSell;
    public TMPro.TextMeshProUGUI lblEquip;
    public TMPro.TextMeshProUGUI lblAttack;
    public TMPro.TextMeshProUGUI lblDefense;

	//-------
	private CombineItem item;
	/// <summary>
	/// Keeps the screen click from firing the ItemToMenu trigger more than once per item.
	/// </summary>
	private bool goingToMenu = false;

	//-------
	void Awake()
	{
        lblKeep.text = Localization.Instance.GetText("CraftedItemDlg.KeepBtn");
        lblSell.text = Localization.Instance.GetText("CraftedItemDlg.SellBtn");
        lblEquip.text = Localization.Instance.GetText("CraftedItemDlg.EquipBtn");
        lblAttack.text = Localization.Instance.GetText("Heroes.EquipmentInfoDlg.Attack");
        lblDefense.text = Localization.Instance.GetText("Heroes.EquipmentInfoDlg.Defense");

		backBtn.onClick.AddListener(BackClicked);
		fullScreenBtn.onClick.AddListener(ScreenClicked);
		keepBtn.onClick.AddListener(KeepClicked);
		sellBtn.onClick.AddListener(SellClicked);
		equipBtn.onClick.AddListener(EquipClicked);
	}
    //-------
    public void Open()
    {
        Show();
    }
    //-------
    public override void BackClicked()
    {
        Hide();
    }
	//-------
	public void SetObject(CombineItem item)
	{
		this.item = item;
		objectPaneVis.SetObject(item);
		itemDisplayPanel.SetObject(item);	
        itemImg.sprite = item.Icon;
        itemLevelTxt.text = "Lv " + this.item.Level;
		// Reset here so each new item can be moved to the menu once.
		goingToMenu = false;
		animator.SetTrigger("ItemEntry");
	}
	//-------
	void ScreenClicked()
	{
		// Only the first click after SetObject does anything.
		if (!goingToMenu)
		{
			goingToMenu = true;
			animator.SetTrigger("ItemToMenu");		
		}	
		
	}
	//-------
	public void KeepClicked()
	{
		Hide();
	}
    //-------
    private void SellClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		string message = Localization.Instance.GetFormatedText("CraftedItemDlg.ConfirmSell", 
		                                                       new string[]{"ItemName", "SellValue"}, 
		                                                       new string[]{item.Name, item.SellValue.ToString()});
		// These handlers are added on every Sell click. Both are removed in SellConfirmed and in
		// SellCancelled, so the shared dialog does not call them again later.
		Menus.Instance.confirmDialog.YesClickedEvent+= SellConfirmed;
		Menus.Instance.confirmDialog.NoClickedEvent += SellCancelled;

		Menus.Instance.confirmDialog.ShowYesNo(message, 
		                                       Localization.Instance.GetText("CraftedItemDlg.ConfirmSellOk"),
		                                       Localization.Instance.GetText("CraftedItemDlg.ConfirmSellCancel"));
    }
	//-------
	private void SellConfirmed()
	{
		Menus.Instance.confirmDialog.YesClickedEvent-= SellConfirmed;
		Menus.Instance.confirmDialog.NoClickedEvent -= SellCancelled;
		Sell();
	}
	//-------
	private void SellCancelled()
	{
		Menus.Instance.confirmDialog.YesClickedEvent-= SellConfirmed;
		Menus.Instance.confirmDialog.NoClickedEvent -= SellCancelled;
	}
	
	//-------
	private void Sell()
	{
        // Anything that is not an EquippableItem is cast to Unit and sold as a defence.
        if (item is EquippableItem)
            PlayerProfile.Instance.SellEquippableItem((EquippableItem)item);
        else
            PlayerProfile.Instance.SellDefense((Unit)item);

        // The profile is saved straight after the sale, before the menu closes.
        PlayerProfile.Instance.Save();
        Hide();
	}
    //-------
    public void EquipClicked()
    {
        // Equippable items go to a hero chooser. Anything else is sent to the tower menu.
        if (item is EquippableItem)
        {
            List<UnitAsset> heroesEquippableOn = ((EquippableItem)item).GetHeroesEquippableBy();
            // If no hero can use the item, a message is shown and the menu stays open.
            if (heroesEquippableOn.Count == 0)
            {
                Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CraftedItemDlg.EquipNoHeroes"));
                return;
            }

			// turn these into codes
			List<UnitCode> heroCodes = new List<UnitCode>();
			// The chooser takes unit codes, so each eligible asset is reduced to its unitCode.
			foreach (UnitAsset asset in heroesEquippableOn)
			{
				heroCodes.Add (asset.unitCode);
			}
            // UnitSelectedToEquipOn is passed as the callback for the unit the player picks.
            Menus.Instance.chooseUnitDialog.Open(Localization.Instance.GetText("CraftedItemDlg.EquipChooseHero"), 
			                                     UnitSelectedToEquipOn, 
			                                     true,
				                                 heroCodes,
				                                 false,
				                                 null);
        }
        else
        {
            // Without a LiNKAccount, a message is shown and the menu stays open.
            if (GameController.Instance.profile.LiNKAccount == null)
            {
                // you need to be logged in to equip these
                Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("CraftedItemDlg.EquipLoginRequired"));
                return;
            }

            // This menu hides before the tower menu opens on the Defense page.
            Hide();
            Menus.Instance.towerMenu.Open();
			Menus.Instance.towerMenu.ShowPage(UnitType.Defense);
        }

    }
    //-------
    void UnitSelectedToEquipOn(Unit unit)
    {
        // The chooser is closed first, then the item is equipped and this menu hides.
        Menus.Instance.chooseUnitDialog.Close();

        // The sound depends on the item type: weapon, armor, or none for other equippables.
        if (item is Weapon)
		    SoundManager.PlaySFX(AudioEffectType.UI_EQUIPWEAPON);
		else if (item is Armor)
			SoundManager.PlaySFX(AudioEffectType.UI_EQUIPARMOR);

        // The cast holds because this callback is only set up on the EquippableItem path of
        // EquipClicked.
        PlayerProfile.Instance.EquipItem(unit.unitCode, (EquippableItem)item);
		Hide();
		Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetFormatedText("CraftedItemDlg.EquippedOn", "UnitName", unit.Name));
    }
	//--------
	public void PlayItemPlacedSound()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_SELECT1);
	}
}
