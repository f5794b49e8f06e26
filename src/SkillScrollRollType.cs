/// <summary>
/// Picks heroes for a skill scroll roll: owned heroes only, or any.
/// </summary>
public enum SkillScrollRollType
{
    AnyHeroesPlayerOwns,
    AnyHero
}
