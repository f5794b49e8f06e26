/*
 * Fills a hero's stat sheet: description, HP, weapon and armor class icons and names, attack,
 * defence, damage, armor, stun and magic resistances, and the soul skill. SetHero subscribes to
 * the hero's level and soul-level events, so each change reruns UpdateHeroStats. Release
 * unsubscribes on disable, on destroy, and before switching heroes. Each value's bonus text
 * appears as "(+n)" only when the bonus is positive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StatsPanel : Menu
{
	public Image weaponClassImg;
	public Image armorClassImg;
	public Text weaponClassTxt;
	public Text armorClassTxt;
	public Image soulSkillImg;
	public Text soulSkillLabel;
	public Text soulSkillDesc;
	public Text heroDescTxt;
	public Text attackTxt;
	public Text attackBonusTxt;
	public Text defenceTxt;
	public Text defenceBonusTxt;
	public Text damageTxt;
	public Text damageBonusTxt;
	public Text armorTxt;
	public Text armorBonusTxt;
	public Text hpTxt;
	public Text hpBonusTxt;
	public Text stunResistTxt;
	public Text stunResistBonusTxt;
	public List<Text> magicResistLabels;
	public List<Text> magicResistValues;
	public List<Text> magicResistBonuses;
	
	private Hero hero;

	public void SetHero(Hero hero)
	{
		// Unsubscribes from the previous hero so only the current one triggers refreshes.
		Release();
		
		this.hero = hero;
		hero.LevelChangedEvent += HeroLevelChanged;
		hero.SoulLevelChangedEvent += HeroSoulLevelChanged;
		
		UpdateHeroStats();
	}
	
	private void OnDisable()
	{
		Release();
	}
	
	public void OnDestroy()
	{
		Release();
	}
	
	public void Release()
	{
		if (hero != null)
		{
			hero.LevelChangedEvent -= HeroLevelChanged;
			hero.SoulLevelChangedEvent -= HeroSoulLevelChanged;
		}
	}

	private void HeroLevelChanged(int newLevel)
	{
		UpdateHeroStats();
	}
	
	private void HeroSoulLevelChanged(int newLevel)
	{
		UpdateHeroStats();
	}
	
	public void UpdateHeroStats()
	{
		if (hero == null)
		{
			return;
		}
		
		heroDescTxt.text = (hero.Description).ToString();
		hpTxt.text = hero.MaxHP().ToString();
		int hpBonus = hero.MaxHPBonus();
		hpBonusTxt.text = hpBonus > 0 ? "(+" + hpBonus.ToString("N0") + ")" : string.Empty;
		
		// Class enum values index the global sprite lists directly, so each list must cover every
		// class value.
		weaponClassImg.sprite = DataAsset.Instance.def.globalAssets.weaponTypeSprites[(int)hero.WeaponClassType];
		armorClassImg.sprite = DataAsset.Instance.def.globalAssets.armorTypeSprites[(int)hero.ArmorClassType];
		weaponClassTxt.text = (WeaponClassTypeParser.ToString(hero.WeaponClassType));
		armorClassTxt.text = (ArmorClassTypeParser.ToString(hero.ArmorClassType));
		
		attackTxt.text = hero.Attack().ToString();
		float attackBonus = hero.AttackBonus();
		attackBonusTxt.text = attackBonus > 0 ? "(+" + attackBonus.ToString("N0") + ")" : string.Empty;
		
		defenceTxt.text = hero.Defence().ToString();
		float defenceBonus = hero.DefenceBonus();
		defenceBonusTxt.text = defenceBonus > 0 ? "(+" + defenceBonus.ToString("N0") + ")" : string.Empty;
		
		int dmg = Mathf.RoundToInt(hero.Damage());
		damageTxt.text = dmg.ToString();
		float dmgBonus = hero.DamageBonus();
		// Positive weapon damage is added only to the displayed bonus; damageTxt still shows
		// hero.Damage() rounded.
		if (hero.equipedWeapon != null)
		{
			if( hero.equipedWeapon.GetDamage() > 0 )
				dmgBonus += hero.equipedWeapon.GetDamage();
		} 
		damageBonusTxt.text = dmgBonus > 0 ? "(+" + dmgBonus.ToString("N0") + ")" : string.Empty;

		armorTxt.text = StrUtil.Perc(hero.Armor());
		float armorBonus = hero.ArmorBonus();
		if (hero.equipedArmor != null) 
		{
			if (hero.equipedArmor.GetArmor() > 0)
				armorBonus += hero.equipedArmor.GetArmor();
		}
		// Unlike damage, the armor text shows base plus bonus. With Armor 0.20, ArmorBonus 0.05
		// and equipped armor 0.10, it shows the percent of 0.35 and the bonus reads (+15%).
		armorTxt.text = StrUtil.Perc(hero.Armor() + armorBonus);
		armorBonusTxt.text = armorBonus > 0 ? "(+" + armorBonus.ToString("0%") + ")" : string.Empty;
		
		// The "0%" format multiplies by 100, so 0.25 displays as 25%.
		stunResistTxt.text = hero.GetResistanceTotal(ResistType.stun).ToString("0%");
		float stunResistBonus = hero.GetResistanceBonus(ResistType.stun);
		stunResistBonusTxt.text = stunResistBonus > 0 ? "(+" + stunResistBonus.ToString("0%") + ")" : string.Empty;

		for (int i = 0; i < magicResistLabels.Count; i++)
		{
			Text resistLabel = magicResistLabels[i];
			Text resistValue = magicResistValues[i];
			Text resistBonus = magicResistBonuses[i];
			// The three lists are read in parallel by index, and entry i maps to ResistType value
			// i+3, so entry 0 uses value 3.
			ResistType resistType = (ResistType)(i+3);

			resistLabel.text = ResistDef.GetString(resistType);
			resistValue.text = hero.GetResistanceTotal(resistType).ToString("0%");
			float bonus = hero.GetResistanceBonus(resistType);
			resistBonus.text = bonus > 0 ? "(+" + bonus.ToString("0%") + ")" : string.Empty;
		}
	

		// Only the first soul-type skill is shown; if the hero has none, the soul skill fields
		// keep their previous text and icon.
		foreach (Skill skill in hero.skills)
		{
			if (skill.GetSkillType() == SkillType.Soul)
			{
				soulSkillLabel.text = skill.skillDef.SkillName;
				soulSkillDesc.text = skill.skillDef.GetSkillDesc(hero.level, skill.level);
				soulSkillImg.sprite =skill.skillDef.icon;
				break;
			}
		}		
		
	}
	
}
