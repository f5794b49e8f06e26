/*
 * Draws a single equipment slot tile. SetEquipment stores the item and picks the rarity sprites,
 * then calls UpdateVis. UpdateVis writes the level, the enchant suffix and two stats that depend
 * on the item kind, then calls ShowEquippedOn. ShowEquippedOn shows the portrait of the hero who
 * holds the item.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;

public class EquipmentDisplay : MonoBehaviour
{
	public Image equipImg;
	public Image rarityGem;
	public Image rarityBG;
	public Image rarityBorder;
	public TMPro.TextMeshProUGUI levelTxt;
	public TMPro.TextMeshProUGUI stat1Txt;
	public TMPro.TextMeshProUGUI stat2Txt;

	public GameObject equippedOnObj;
	public Image heroEquippedImg;
	public Image heroRarityBorderImg;

	/// <summary>
	/// Set by SetEquipment. UpdateVis and ShowEquippedOn both read it.
	/// </summary>
	EquippableItem item;
	public TMPro.TextMeshProUGUI itemNameTxt;

	public void SetEquipment(EquippableItem item)
	{
		// Hides any earlier hero badge first, so a reused tile does not keep a stale owner while
		// loading the new item.
		if (equippedOnObj != null)
			equippedOnObj.SetActive(false);

		this.item = item;

		// On null, the error is logged and the tile keeps its old sprites. UpdateVis then returns
		// early.
		if (item == null)
		{
			Debug.LogError("Item is null?!?!");
			return;
		}

		equipImg.sprite = item.Icon;
		// Rarity is cast to an index into the global sprite tables, so each table needs an entry
		// per rarity value.
		rarityGem.sprite= DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)item.Rarity];
		rarityBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)item.Rarity];
		rarityBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)item.Rarity];
		
		UpdateVis();
	}

	public void UpdateVis()
	{
		if (item == null) return;

		if (item is Weapon)
		{
			levelTxt.text = Localization.Instance.GetFormatedText("Heroes.WeaponDlg.ItemLevel", "Level", item.level.ToString());
		}
		else
		{
			levelTxt.text = Localization.Instance.GetFormatedText("Heroes.ArmorDlg.ItemLevel", "Level", item.level.ToString());
		}
		
		itemNameTxt.text = item.Name;
		// The name label starts hidden on each refresh. Callers show it afterwards with
		// ShowItemName(true).
		ShowItemName(false);

		// Appended after the level text. For example, enchant level 2 adds a colored " (+2)".
		// Level 0 adds nothing.
		if (item.enchantLevel > 0)
			levelTxt.text += " <color=#5BCEFF>(+"+item.enchantLevel+")</color>";

		if (item is Weapon)
		{
			stat1Txt.text = Localization.Instance.GetFormatedText("Heroes.WeaponDlg.ItemAttack", "Value", item.GetAttackTotal().ToString());
			stat2Txt.text = Localization.Instance.GetFormatedText("Heroes.WeaponDlg.ItemDamage", "Value", ((Weapon)item).GetDamage().ToString());
		}
		else if (item is Armor)
		{
			stat1Txt.text = Localization.Instance.GetFormatedText("Heroes.ArmorDlg.ItemDefense", "Value", item.GetDefenceTotal().ToString());
			// GetArmor returns a fraction that is shown as a percentage with one decimal. For
			// example, 0.125 becomes "12.5%".
			stat2Txt.text = Localization.Instance.GetFormatedText("Heroes.ArmorDlg.ItemArmor", "Value", (((Armor)item).GetArmor() * 100.0f).ToString("f1") + "%");
		}

		ShowEquippedOn();
	}

	public void ShowItemName(bool show)
	{
		itemNameTxt.gameObject.SetActive(show);
	}
	
	public void ShowEquippedOn()
	{
		if (equippedOnObj == null) return;

		// Reads item without a null check, so it relies on callers that have already checked item,
		// as UpdateVis does.
		UnitCode heroEquipped = item.GetEquippedOn();
		if (heroEquipped == UnitCode.None)
		{
			equippedOnObj.SetActive(false);
		}
		else 
		{
			Hero hero = PlayerProfile.Instance.GetHero(heroEquipped);
			// If the owner code has no matching hero, the badge keeps whatever state it already
			// had.
			if (hero != null)
			{
				equippedOnObj.SetActive(true);
				heroEquippedImg.sprite = hero.unitAsset.smallIcon;
				heroRarityBorderImg.sprite = DataAsset.Instance.def.globalAssets.heroRaritySmallCircleSprites[(int)hero.Rarity];
			}
		}
	}
}
