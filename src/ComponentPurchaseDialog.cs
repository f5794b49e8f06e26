using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using Secure;

/// <summary>
/// Offers the crafting components a recipe still lacks for gold: the components' gold value
/// from the formulas. Buttons: buy (pays the gold and adds the components) and back.
/// </summary>
public class ComponentPurchaseDialog : Menu
{
	public Button backBtn;
	public Button buyBtn;
	public TextMeshProUGUI messageTxt;
	public TextMeshProUGUI costTxt;
	public ComponentReqDisplay componentReqDisplay;

	List<CraftingComponentInventory> missing;
	int goldCost;

	void Awake()
	{
		backBtn.onClick.AddListener(BackClicked);
		buyBtn.onClick.AddListener(BuyClicked);
	}

	public override void BackClicked()
	{
		Hide();
	}

	public void Open(List<CraftingComponentInventory> cost)
	{
		Crafting crafting = PlayerProfile.Instance.crafting;
		missing = new List<CraftingComponentInventory>();
		foreach (CraftingComponentInventory comp in cost)
		{
			int owned = crafting.GetCraftingComponent(comp.componentType).qty;
			if (comp.qty > owned)
			{
				CraftingComponentInventory lacking = new CraftingComponentInventory();
				lacking.componentType = comp.componentType;
				lacking.qty = comp.qty - owned;
				missing.Add(lacking);
			}
		}
		goldCost = DataAsset.Instance.def.formulas.GetGoldValueForBaseComponents(missing);

		Show();
		messageTxt.text = Localization.Instance.GetText("CraftDlg.NotEnoughComponentsBuy");
		costTxt.text = goldCost.ToString("N0");
		componentReqDisplay.SetComponents(missing);
	}

	void BuyClicked()
	{
		if (PlayerProfile.Instance.gold < goldCost)
		{
			GameController.RedirectToShop(CurrencyType.Gold);
			return;
		}
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		PlayerProfile.Instance.SubtractGold(goldCost);
		foreach (CraftingComponentInventory comp in missing)
		{
			PlayerProfile.Instance.crafting.IncCraftingComponentQty(comp.componentType, comp.qty);
		}
		PlayerProfile.Instance.Save(false);
		Hide();
	}
}
