/*
 * Shows an item booster's icon, rarity background and border, level and name, with the name hidden
 * on each refresh until ShowItemName(true) is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Renromex.NKKit.Unity;
using TMPro;

public class ItemBoosterDisplay : MonoBehaviour
{
	public Image mainImg;
	public Image rarityBG;
	public Image rarityBorder;
	public TextMeshProUGUI levelTxt;

	private ItemBooster item;
	public TextMeshProUGUI itemNameTxt;

	public void SetBooster(ItemBooster item)
	{
		this.item = item;

		// On null the error is logged and the previous sprites stay, but item is now null, so
		// UpdateVis does nothing.
		if(item == null)
		{
			Debug.LogError("Item is null?!?!");
			return;
		}
		
		mainImg.sprite = item.Icon;
		// The rarity's enum value indexes both sprite arrays, so their order must match the enum.
		rarityBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)item.Rarity];
		rarityBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)item.Rarity];
		
		UpdateVis();
	}
	
	public void UpdateVis()
	{
		if(item == null)
		{
			return;
		}
		
		levelTxt.text = Localization.Instance.GetFormatedText("Heroes.WeaponDlg.ItemLevel", "Level", item.level.ToString());
		itemNameTxt.text = item.Name;
		
		ShowItemName(false);
	}
	
	public void ShowItemName(bool show)
	{
		itemNameTxt.gameObject.SetActive(show);
	}
}
