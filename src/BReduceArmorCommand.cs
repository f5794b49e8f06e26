/*
 * Lowers a unit's armor by a fixed amount on Apply and adds the same amount back on Undo, logging
 * before and after values as percentages. It is shown as a defense debuff.
 */
using UnityEngine;

public class BReduceArmorCommand : BBaseCommand
{
    /// <summary>
    /// Every format here treats this as a fraction, so 0.1 appears as 10%.
    /// </summary>
    public float armorDecrease = 0;

    public BReduceArmorCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        return new BReduceArmorCommand
        {
            armorDecrease = armorDecrease
        };
    }

    public void Init(float armorDecrease)
    {
        this.armorDecrease = armorDecrease;
    }

    public override void Apply(BUnitModel target)
    {
        float startValue = target.stats.armor;
        // Subtracted with no floor, so armor 0.05 minus 0.1 becomes -0.05.
        target.stats.armor -= armorDecrease;
        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "Start Dec Armor " + startValue.ToString("0%") + " => " + target.stats.armor.ToString("0%"), true);
    }

    public override void Undo(BUnitModel target)
    {
        float startValue = target.stats.armor;
        // Undo adds the amount back rather than resetting, so other armor changes made in between
        // are kept.
        target.stats.armor += armorDecrease;
        target.TriggerUndoCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "End Dec Armor " + startValue.ToString("0%") + " => " + target.stats.armor.ToString("0%"), false);
    }

    public override bool IsDebuff
    {
        get
        {
            return true;
        }
    }

    public override string FormatDebuff()
    {
        return "-" + armorDecrease.ToString("0%") + " Armor";
    }

    public override CommandBuffType BuffType
    {
        get
        {
            return CommandBuffType.Defense;
        }
    }

    public override void UpdateDebugInfo()
    {
        debugInfo = "Increase armor by " + armorDecrease.ToString("0%");
    }
}
