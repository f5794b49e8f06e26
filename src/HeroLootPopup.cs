/*
 * Popup that, once given a hero unit code, fills its title, subtitle and two loot lines with
 * localized text; Show and Hide only toggle its game object.
 */
using UnityEngine;
using TMPro;
using Renromex.Players.Caching;

public class HeroLootPopup : MonoBehaviour {
	
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI subTitleTxt;
	public TextMeshProUGUI lootLine1Txt;
	public TextMeshProUGUI lootLine2Txt;

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void SetHeroType(UnitCode heroType) {

		titleTxt.text = Localization.Instance.GetText("HeroLootPopup.Bonus");
		subTitleTxt.text = Localization.Instance.GetText("HeroLootPopup.ChanceOf");

		UnitAsset u = DataAsset.Instance.def.GetUnit(heroType);
		string hName = u.UnitName;
		// Each loot line puts the hero's display name, wrapped in a rich-text color tag, before
		// the localized item label.
		lootLine1Txt.text = "<color=#00FF2BFF>"+hName+"</color> " + Localization.Instance.GetText("HeroLootPopup.SkillScroll");
		lootLine2Txt.text = "<color=#00FF2BFF>"+hName+"</color> " + Localization.Instance.GetText("HeroLootPopup.SoulStone");
    }
}
