public enum BUnitViewColorEffectType
{
    Freeze,
    PhysicalStun,
    Poison,
    Agro,
    Shadow,
    PhysicalDOT,
    Rage,
}
