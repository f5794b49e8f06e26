/*
 * Fills a hero stats panel in two stages: Awake sets the fixed captions once, then UpdateHeroStats
 * writes one hero's values into the serialized Text and TextMeshPro fields each time it is called.
 * Every number is formatted by a single UnitStatsBuilder created from the hero at the start of
 * that call. Icons are chosen by indexing global sprite collections with the hero's weapon and
 * armor class values. Magic resist rows are paired with ResistType values by their position in the
 * two lists.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterStatsPanel: MonoBehaviour 
{
    public Image weaponClassImg;
    public Image armorClassImg;

    public Text attackTxt;
    public Text defenceTxt;
    public Text damageTxt;
    public Text armorTxt;
    public Text dodgeTxt;
    public Text critChanceTxt;
    public Text hpTxt;
    public Text initiativeTxt;
    public Text stunResistTxt;

    public TextMeshProUGUI lblWeaponClass;
    public TextMeshProUGUI lblArmorClass;
    public TextMeshProUGUI lblHeroDesc;

    public TextMeshProUGUI lblAttack;
    public TextMeshProUGUI lblDefence;
    public TextMeshProUGUI lblDamage;
    public TextMeshProUGUI lblArmor;
    public TextMeshProUGUI lblDodge;
    public TextMeshProUGUI lblCritChance;
    public TextMeshProUGUI lblHp;
    public TextMeshProUGUI lblInitiative;
    public TextMeshProUGUI lblStunResist;
    public TextMeshProUGUI lblStats;
    public TextMeshProUGUI lblResists;

    public TextMeshProUGUI weaponClassTxt;
    public TextMeshProUGUI armorClassTxt;
    public TextMeshProUGUI heroDescTxt;
    public Image heroStatsImg;

    /// <summary>
    /// Parallel to magicResistValues: entry i of each list forms one row, so magicResistValues
    /// needs at least as many entries as this list or the indexer in the loop throws.
    /// </summary>
    public List<TextMeshProUGUI> magicResistLabels;
    public List<Text> magicResistValues;

    Hero hero;
    void Awake()
    {
        Localization localization = Localization.Instance;
        lblWeaponClass.text = localization.GetText("Heroes.HeroDlg.Stats.WeaponClass");
        lblArmorClass.text = localization.GetText("Heroes.HeroDlg.Stats.ArmorClass");
        lblAttack.text = localization.GetText("Heroes.HeroDlg.Stats.Attack");
        lblDefence.text = localization.GetText("Heroes.HeroDlg.Stats.Defense");
        lblDamage.text = localization.GetText("Heroes.HeroDlg.Stats.DamageBonus");
        lblArmor.text = localization.GetText("Heroes.HeroDlg.Stats.Armor");
        lblDodge.text = localization.GetText("Heroes.HeroDlg.Stats.Dodge");
        lblCritChance.text = localization.GetText("Heroes.HeroDlg.Stats.CriticalChance");
        lblHp.text = localization.GetText("Heroes.HeroDlg.Stats.Health");
        lblInitiative.text = localization.GetText("Heroes.HeroDlg.Stats.Initiative");
        // Unlike the other captions, the stun caption is the DamageType.Stun name, not a
        // localization key; stunResistTxt shows the resistance for that same damage type.
        lblStunResist.text = DamageTypeUtil.DamageTypeToString(DamageType.Stun);
        lblStats.text = localization.GetText("Heroes.HeroDlg.Stats.Stats");
        lblResists.text = localization.GetText("Heroes.HeroDlg.Stats.Resists");
    }

    public void UpdateHeroStats(Hero hero)
    {
        this.hero = hero;

        // Built once per call and shared by every Format call below.
        UnitStatsBuilder statsSumary = new UnitStatsBuilder(hero);

        // Joins the role name and the description with ": " between them.
        heroDescTxt.text = UnitRoleTypeParser.ToString(hero.unitAsset.roleType) + ": " + hero.Description;
        
        heroStatsImg.sprite = hero.Icon;

        hpTxt.text = statsSumary.FormatMaxHP();
        // The enum's integer value is used as the index, so both sprite collections must follow
        // the enum order and cover every value, or the lookup throws.
        weaponClassImg.sprite = (DataAsset.Instance.def.globalAssets.weaponTypeSprites)[(int)hero.WeaponClassType];
        armorClassImg.sprite = (DataAsset.Instance.def.globalAssets.armorTypeSprites)[(int)hero.ArmorClassType];

        weaponClassTxt.text = WeaponClassTypeParser.ToString(hero.WeaponClassType);
        armorClassTxt.text = ArmorClassTypeParser.ToString(hero.ArmorClassType);

        attackTxt.text = statsSumary.FormatAttack();
        defenceTxt.text = statsSumary.FormatDefense();
        damageTxt.text = statsSumary.FormatDamage();
        armorTxt.text = statsSumary.FormatArmor();
        dodgeTxt.text = statsSumary.FormatDodgeChance();
        critChanceTxt.text = statsSumary.FormatCritChance();
        initiativeTxt.text = statsSumary.FormatInitiative();

        stunResistTxt.text = statsSumary.FormatRes(DamageType.Stun);

        // update magic resists
        for (int i=0; i<magicResistLabels.Count; ++i)
        {
            TextMeshProUGUI label = magicResistLabels[i];
            Text value = magicResistValues[i];

            // Row i shows ResistType i + 3, so row 0 is value 3 and row 1 is value 4; the values
            // below 3 never get a row here.
            ResistType resType = (ResistType)(i + 3); // skip other res types
            label.text = ResistDef.GetString(resType);
            // The builder formats resistance by DamageType, so the resist type is converted first.
            value.text = statsSumary.FormatRes(DamageTypeUtil.FromResType(resType));
        }
    }
}
