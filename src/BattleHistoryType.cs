/// <summary>
/// Kinds of battle history list (BattleHistoryDialog tabs).
/// </summary>
public enum BattleHistoryType
{
    HeroBattles,
    DefendTower,
    AttackTower,
}
