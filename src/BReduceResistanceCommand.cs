/*
 * Lowers a unit's resistance to a damage type on Apply and restores it on Undo, adding a negative
 * and then a positive value through AddRes. DamageTypeUtil.GetDamageTypes expands the type into a
 * list so the resulting resistance for each covered type can be logged separately. It is shown as
 * a defense debuff with the type's combat label.
 */
using UnityEngine;

public class BReduceResistanceCommand : BBaseCommand
{
    public float resDecrease = 0;
    public DamageType resType;

    public BReduceResistanceCommand()
    {
    }

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        return new BReduceResistanceCommand
        {
            resDecrease = resDecrease,
            resType = resType
        };
    }

    public void Init(DamageType resType, float resDecrease)
    {
        this.resType = resType;
        this.resDecrease = resDecrease;
    }

    public override void Apply(BUnitModel target)
    {
        DamageType[] damTypes = DamageTypeUtil.GetDamageTypes(resType);
        // The change is applied once to resType; the loop below only reads back each expanded
        // type.
        target.stats.resistance.AddRes(resType, -resDecrease);
        target.TriggerProcessCommand(this);
        foreach (var damType in damTypes)
        {
            target.CombatModel.DebugCmdMessage(this, target, "Start Dec Res " + damType + ": " + target.stats.resistance.GetRes(damType).ToString("0%"), true);
        }
    }

    public override void Undo(BUnitModel target)
    {
        //by default, just reverse the amount we added
        target.stats.resistance.AddRes(resType, resDecrease);
        // The amount is added back before the types are expanded, so the logs show the restored
        // values.
        DamageType[] damTypes = DamageTypeUtil.GetDamageTypes(resType);
        target.TriggerUndoCommand(this);

        foreach (var damType in damTypes)
        {
            target.CombatModel.DebugCmdMessage(this, target, "End Dec Res " + damType + ": " + target.stats.resistance.GetRes(damType).ToString("0%"), true);
        }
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
        // Example: 0.15 shows as "-15% " followed by the type's label and "Res".
        return "-" + resDecrease.ToString("0%") + " " + DamageTypeUtil.CombatFormat(resType) + " Res";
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
        debugInfo = "Dec res by " + resDecrease.ToString("0%");
    }
}
