/// <summary>
/// Holds a single BCombatModel reference in its public combat field.
/// </summary>
public class BAIModel
{
    public BCombatModel combat;
}
