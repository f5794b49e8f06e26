public enum EnemyLootDropType
{
    Gold,
}
