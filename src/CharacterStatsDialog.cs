/*
 * Shows a read-only stat sheet for one hero. Open stores the hero, shows the menu and then fills
 * every label. UpdateHeroStats takes the name, rarity, role and description from the hero, and the
 * weapon and armor class icons from the global asset tables. It builds every numeric stat string
 * through a UnitStatsBuilder made for that hero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterStatsDialog : Menu
{
	public TMPro.TextMeshProUGUI nameTxt;
	public TMPro.TextMeshProUGUI rarityTxt;
	public Button backBtn;

	public Image weaponClassImg;
	public Image armorClassImg;
	public Text weaponClassTxt;
	public Text armorClassTxt;
	public Text heroDescTxt;
	
	public Text attackTxt;
	public Text defenceTxt;
	public Text damageTxt;
	public Text armorTxt;
	public Text dodgeTxt;
	public Text critChanceTxt;
	public Text hpTxt;
	public Text stunResistTxt;
	public List<Text> magicResistLabels;
	public List<Text> magicResistValues;

	/// <summary>
	/// Set only by Open. UpdateHeroStats does nothing until this has a value.
	/// </summary>
	Hero hero;

	// Use this for initialization
	void Awake()
	{
		backBtn.onClick.AddListener(BackClicked);
	}

	public void Open(Hero hero)
	{
		this.hero = hero;
		Show();
		UpdateHeroStats();
	}

	public void UpdateHeroStats()
	{
		// Lets UpdateHeroStats be called before any hero has been opened without throwing.
		if (hero == null) return;

		UnitStatsBuilder statsBuilder = new UnitStatsBuilder(hero);

		nameTxt.text = hero.Name;
		rarityTxt.text = "(" + RarityParser.ToString(hero.Rarity) + ")";
		heroDescTxt.text = UnitRoleTypeParser.ToString(hero.unitAsset.roleType) + ": " + hero.Description;
		
		hpTxt.text = statsBuilder.FormatMaxHP();

		// The enum value is the array index, so the sprite arrays need one entry for each weapon
		// and armor class value.
		weaponClassImg.sprite = DataAsset.Instance.def.globalAssets.weaponTypeSprites[(int)hero.WeaponClassType];
		armorClassImg.sprite = DataAsset.Instance.def.globalAssets.armorTypeSprites[(int)hero.ArmorClassType];
		weaponClassTxt.text = WeaponClassTypeParser.ToString(hero.WeaponClassType);
		armorClassTxt.text = ArmorClassTypeParser.ToString(hero.ArmorClassType);

		attackTxt.text = statsBuilder.FormatAttack();
		defenceTxt.text = statsBuilder.FormatDefense();
		damageTxt.text = statsBuilder.FormatDamage();
		armorTxt.text = statsBuilder.FormatArmor();
		dodgeTxt.text = statsBuilder.FormatDodgeChance();
		critChanceTxt.text = statsBuilder.FormatCritChance();
		stunResistTxt.text = statsBuilder.FormatRes(DamageType.Stun);
		
		// magicResistValues must have at least as many entries as magicResistLabels, because both
		// lists share the same index.
		for(int i = 0; i < magicResistLabels.Count; i++) {
			Text lbl = magicResistLabels[i];
			Text val = magicResistValues[i];

			// Label rows map to resist types starting at enum value 3. For example, row 0 shows
			// ResistType 3 and row 1 shows ResistType 4.
			ResistType resType = (ResistType)(i + 3);
			lbl.text = ResistDef.GetString(resType);
			val.text = statsBuilder.FormatRes(DamageTypeUtil.FromResType(resType));
		}
	}

	public override void BackClicked()
	{
		Hide();
	}
}
