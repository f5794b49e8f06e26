/// <summary>
/// Battle backgrounds; the names BackgroundTypeParser reads come first.
/// </summary>
public enum BackgroundType
{
    Forest,
    Hills,
    Cavern,
    Cemetery,
    Castle,
    Valley,
    Indoors,
    FireyPit,
    IcePlain,
    Swamp,
    ShadowRealm,
    HillsWell,
    Shattered,
    Mutated,
    MutatedDemon,
    TheMaw,
    TheMawEnd,
    DarkWoods,
    NightHills,
    Random,
    Tower,
    WizardsTower,
    FirstTimeCaravanRescue,
    BossArena,
    Catacombs,
    None,
}
