/*
 * Raises a unit's dodge chance for its next turn by adding a fraction to
 * nextTurnIncreasesDodgeChance, and reports itself as a defense buff.
 */
using UnityEngine;

public class BNextTurnIncreasesDodgeChanceCommand : BBaseCommand
{
    /// <summary>
    /// A fraction, so 0.15 is logged as 15% by the "0%" format.
    /// </summary>
    public float nextTurnIncreasesDodgeChance;

    public BNextTurnIncreasesDodgeChanceCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        return new BNextTurnIncreasesDodgeChanceCommand
        {
            nextTurnIncreasesDodgeChance = nextTurnIncreasesDodgeChance
        };
    }

    public override void Apply(BUnitModel target)
    {
        // Added to any bonus already present, so two commands of 0.1 stack to 0.2; the log shows
        // only this command's share.
        target.stats.nextTurnIncreasesDodgeChance += nextTurnIncreasesDodgeChance;
        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "Next Attack Dodge chance increased by " + nextTurnIncreasesDodgeChance.ToString("0%"), true);
    }

    #region override public void UpdateDebugInfo()

    public override void UpdateDebugInfo()
    {
        debugInfo = "Next Attack Dodge chance increased by  " + nextTurnIncreasesDodgeChance.ToString("0%"); ;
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
