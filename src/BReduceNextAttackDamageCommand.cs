/*
 * Adds a fraction to a unit's reduceNextAttackDamagePercent stat for its next attack, and marks
 * itself as a defense buff.
 */
using UnityEngine;

public class BReduceNextAttackDamageCommand : BBaseCommand
{
    /// <summary>
    /// A fraction, so 0.2 is logged as 20%.
    /// </summary>
    public float reduceNextAttackDamagePercent;

    public BReduceNextAttackDamageCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        return new BReduceNextAttackDamageCommand
        {
            reduceNextAttackDamagePercent = reduceNextAttackDamagePercent
        };
    }

    public override void Apply(BUnitModel target)
    {
        // Adds to any reduction already queued, so 0.2 and 0.3 stack to 0.5; the log shows only
        // this command's share.
        target.stats.reduceNextAttackDamagePercent += reduceNextAttackDamagePercent;
        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "Next Attack Damage Reduced by " + reduceNextAttackDamagePercent.ToString("0%"), true);
    }

    #region override public void UpdateDebugInfo()

    public override void UpdateDebugInfo()
    {
        debugInfo = "Next Attack Damage Reduced by " + reduceNextAttackDamagePercent.ToString("0%"); ;
    }

    #endregion override public void UpdateDebugInfo()

    public override bool IsBuff
    {
        get
        {
            return true;
        }
    }

    public override CommandBuffType BuffType
    {
        get
        {
            return CommandBuffType.Defense;
        }
    }
}
