/// <summary>
/// Holds a unit's running totals for damage dealt, damage taken and healing; Clone copies all three
/// into a new instance.
/// </summary>
public class BUnitCombatStats
{
    public int totalDamageApplied;
    public int totalDamageReceived;
    public int totalHealAmount;

    public BUnitCombatStats Clone()
    {
        BUnitCombatStats result = new BUnitCombatStats();
        result.totalDamageApplied = totalDamageApplied;
        result.totalDamageReceived = totalDamageReceived;
        result.totalHealAmount = totalHealAmount;
        return result;
    }
}
