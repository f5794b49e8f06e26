/*
 * Lowers how much healing a unit gets. Depending on the flag from Init, it takes a percentage from
 * extraHealPercent or flat points from extraHealHP. Apply subtracts from the chosen stat and Undo
 * adds the same value back to that stat, so the flag must stay the same between the two calls. It
 * counts as a health debuff and not a buff.
 */
using UnityEngine;

public class BReduceHealEffectCommand : BBaseCommand
{
    /// <summary>
    /// The amount removed: a fraction when isPercent is set, hit points otherwise.
    /// </summary>
    public float extraHealHP = 0;
    public bool isPercent;

    public BReduceHealEffectCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        return new BReduceHealEffectCommand
        {
            extraHealHP = extraHealHP,
            isPercent = isPercent
        };
    }

    public void Init(float extraHealHP, bool isPercent)
    {
        this.extraHealHP = extraHealHP;
        this.isPercent = isPercent;
    }

    public override void Apply(BUnitModel target)
    {
        if (isPercent)
        {
            float startValue = target.stats.extraHealPercent;
            // Example: extraHealPercent 0.1 minus 0.25 gives -0.15, logged as 10% => -15%.
            target.stats.extraHealPercent -= extraHealHP;
            target.TriggerProcessCommand(this);
            target.CombatModel.DebugCmdMessage(this, target, "Start Dec extraHealHP " + startValue.ToString("0%") + " => " + target.stats.extraHealPercent.ToString("0%"), true);
        }
        else
        {
            float startValue = target.stats.extraHealHP;
            // Flat branch example: extraHealHP 0 minus 30 gives -30.
            target.stats.extraHealHP -= extraHealHP;
            target.TriggerProcessCommand(this);
            target.CombatModel.DebugCmdMessage(this, target, "Start Dec extraHealHP " + startValue.ToString("0") + " => " + target.stats.extraHealHP.ToString("0"), true);
        }
    }

    public override void Undo(BUnitModel target)
    {
        //by default, just reverse the amount we added
        if (isPercent)
        {
            float startValue = target.stats.extraHealPercent;
            target.stats.extraHealPercent += extraHealHP;
            target.TriggerUndoCommand(this);
            target.CombatModel.DebugCmdMessage(this, target, "End Inc extraHealHP" + startValue.ToString("0%") + " => " + target.stats.extraHealPercent.ToString("0%"), false);
        }
        else
        {
            float startValue = target.stats.extraHealHP;
            target.stats.extraHealHP += extraHealHP;
            target.TriggerUndoCommand(this);
            target.CombatModel.DebugCmdMessage(this, target, "End Inc extraHealHP" + startValue.ToString("0") + " => " + target.stats.extraHealHP.ToString("0"), false);
        }
    }

    public override bool IsBuff
    {
        get
        {
            return false;
        }
    }

    public override bool IsDebuff
    {
        get
        {
            return true;
        }
    }

    public override string FormatBuff()
    {
        // The format follows the mode: 0.25 shows as 25% and 30 shows as 30.
        return Localization.Instance.GetFormatedText("Combat.Info.ExtraHealHP", "Value", extraHealHP.ToString(isPercent ? "0%" : "N0")); ;
    }

    public override CommandBuffType BuffType
    {
        get
        {
            return CommandBuffType.Health;
        }
    }

    #region override public void UpdateDebugInfo()

    public override void UpdateDebugInfo()
    {
        // Uses the same mode split as Apply, so the text's units match the stat that was changed.
        if (isPercent)
        {
            debugInfo = "Dec heal effects +" + extraHealHP.ToString("0%") + " hp";
        }
        else
        {
            debugInfo = "Dec heal effects +" + extraHealHP.ToString("0") + " hp";
        }
    }

    #endregion override public void UpdateDebugInfo()
}
