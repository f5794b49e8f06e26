/*
 * Adds a bonus to a unit's next attack. Depending on the flag set in Init, the bonus is added
 * either as a percentage to nextAttackExtraDamagePercent or as a flat amount to
 * nextAttackExtraDamageAmount. It reports itself as an attack buff for display.
 */
using UnityEngine;

public class BNextAttackExtraDamageCommand : BBaseCommand
{
    public bool isPercent;
    public float nextAttackExtraDamageAmount;

    public BNextAttackExtraDamageCommand()
    {
    }

    public void Init(float amount, bool isPercent)
    {
        nextAttackExtraDamageAmount = amount;
        this.isPercent = isPercent;
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        return new BNextAttackExtraDamageCommand
        {
            nextAttackExtraDamageAmount = nextAttackExtraDamageAmount,
            isPercent = isPercent
        };
    }

    public override void Apply(BUnitModel target)
    {
        // The flag picks which of the two stats receives the amount; the other is left as it was.
        if (isPercent)
        {
            target.stats.nextAttackExtraDamagePercent += nextAttackExtraDamageAmount;
        }
        else
        {
            // The flat stat is rounded up, so 2.1 adds 3 and 3.0 adds 3.
            target.stats.nextAttackExtraDamageAmount += Mathf.CeilToInt(nextAttackExtraDamageAmount);
        }
        target.TriggerProcessCommand(this);
        // The log shows the raw amount, such as 2.1, even when 3 was added.
        target.CombatModel.DebugCmdMessage(this, target, "Next Attack +" + nextAttackExtraDamageAmount + " damage", true);
    }

    #region override public void UpdateDebugInfo()

    public override void UpdateDebugInfo()
    {
        debugInfo = "Next Attack +" + nextAttackExtraDamageAmount + " damage";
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
            return CommandBuffType.Attack;
        }
    }
}
