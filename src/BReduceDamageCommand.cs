/*
 * Lowers a unit's damage multiplier on Apply and raises it back by the same amount on Undo,
 * logging both changes as percentages. It is shown as an attack debuff.
 */
using UnityEngine;

public class BReduceDamageCommand : BBaseCommand
{
    /// <summary>
    /// A fraction subtracted directly from damageMultiplier.
    /// </summary>
    public float damagePercent = 0;

    public BReduceDamageCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        return new BReduceDamageCommand
        {
            damagePercent = damagePercent
        };
    }

    public void Init(float damagePercent)
    {
        this.damagePercent = damagePercent;
    }

    public override void Apply(BUnitModel target)
    {
        float startValue = target.stats.damageMultiplier;
        // Example: a multiplier of 1.0 and damagePercent of 0.2 give 0.8, logged as 100% => 80%.
        target.stats.damageMultiplier -= damagePercent;
        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "Start Dec Damage " + startValue.ToString("0%") + " => " + target.stats.damageMultiplier.ToString("0%"), true);
    }

    public override void Undo(BUnitModel target)
    {
        //by default, just reverse the amount we added
        float startValue = target.stats.damageMultiplier;
        // Adds rather than resets, so other multiplier changes made in between stay in place.
        target.stats.damageMultiplier += damagePercent;
        target.TriggerUndoCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "End Dec Damage " + startValue.ToString("0%") + " => " + target.stats.damageMultiplier.ToString("0%"), false);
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
        // With the "0%" format, 0.2 reads as -20% DMG.
        return "-" + damagePercent.ToString("0%") + " DMG";
    }

    public override CommandBuffType BuffType
    {
        get
        {
            return CommandBuffType.Attack;
        }
    }

    public override void UpdateDebugInfo()
    {
        debugInfo = "Decrease damage by " + damagePercent.ToString("0%");
    }
}
