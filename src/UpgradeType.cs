/// <summary>
/// Upgrade kinds start at 1 and no member is zero, so default(UpgradeType) is unnamed.
/// </summary>
public enum UpgradeType
{
    Barracks = 1,
    TowerLevel = 2,
    MonsterPen = 3,
}
