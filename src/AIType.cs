/// <summary>
/// AI kinds of a unit asset; the values are set in the unit data and no script names one.
/// </summary>
public enum AIType
{
}
