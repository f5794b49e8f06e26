/*
 * A serializable rule whose type picks one change to an enemy unit, applied through ApplyRuleset,
 * with value as the amount or factor. The localized name and description keys are built from the
 * type's enum name.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
public class CatacombRuleset
{
    public CatacombRulesetType type;
    public float multiplierAlt;
    public float value;

    public string LocName() { return Localization.Instance.GetText("Catacombs.RS." + type.ToString() + ".Name"); }
    public string LocDesc() { return Localization.Instance.GetText("Catacombs.RS." + type.ToString() + ".Desc"); }

    public void ApplyRuleset(BUnitModel unit, int stageAdvLevel) {
        switch(type) {
            case CatacombRulesetType.Enchanted:
                unit.stats.resistance.AddRes(DamageType.Magic, value);
                break;
            case CatacombRulesetType.ThickArmor:
                // ThickArmor adds value as a flat amount, while Defiant and Deadly below multiply.
                unit.stats.armor += value;
                break;
            case CatacombRulesetType.Defiant:
                unit.stats.defense *= value;
                break;
            case CatacombRulesetType.Deadly:
                unit.stats.attack *= value;
                break;
            case CatacombRulesetType.Tough:
                // Tough scales max and current HP by the same factor, each rounded. For example,
                // maxHP 100 and hp 80 with value 1.5 give 150 and 120, so the health ratio is
                // kept.
                unit.stats.maxHP = Mathf.RoundToInt((int)unit.stats.maxHP * value);
                unit.hp = Mathf.RoundToInt(unit.hp * value);
                break;
            case CatacombRulesetType.Savage:
                // Adds value-1, so value 1.25 raises the multiplier by 0.25 and several entries
                // stack additively.
                unit.stats.damageMultiplier += value-1;
                break;
            case CatacombRulesetType.Shielded:
                // The shield grows with stage level. Value 2 at level 10 gives a shield of 20.
                unit.BonusHealthSheild(Mathf.RoundToInt(value*stageAdvLevel));
                break;
            case CatacombRulesetType.Champion:
                unit.stats.attack *= value;
                unit.stats.defense *= value;
                break;
            case CatacombRulesetType.GrievousWounds:
                unit.CombatModel.grievousWoundsEnabled = true;
                break;
        }
    }
}
