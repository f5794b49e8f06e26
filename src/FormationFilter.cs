/// <summary>
/// Target formation filters, parsed by name (FormationFilterParser); None for no data.
/// </summary>
public enum FormationFilter
{
    None,
    Single,
    Double,
    Row,
    Column,
    All,
    Random,
    YCount,
    Self,
}
