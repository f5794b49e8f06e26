/// <summary>
/// Progress levels that a loot multiplier can be based on.
/// </summary>
public enum LootTypeMultiplier {
	KeeperLevel,
	FeastHallLevel,
	TowerLevel
}
