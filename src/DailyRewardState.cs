public enum DailyRewardState
{
    Collected,
    Collectable,
    CollectMe,
}
