/// <summary>
/// What a hero is busy with outside the party.
/// </summary>
public enum ActivityStatusType
{
    None,
    HeroicMission,
    DefendingTower,
}
