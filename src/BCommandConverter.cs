/// <summary>
/// Declares fields for a source combat model and a target combat model.
/// </summary>
public class BCommandConverter
{
    private BCombatModel fromCombat;
    private BCombatModel toCombat;

    public BCommandConverter(BCombatModel fromCombat, BCombatModel toCombat)
    {
    }
}
