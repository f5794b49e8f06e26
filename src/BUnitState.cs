/// <summary>
/// Unit view states; Idle is 0. Written as a byte by SkillApplyToGroup.
/// </summary>
public enum BUnitState
{
    Idle,
    UsingSkill,
    Hurt,
    Dodge,
    Dead,
    Killed,
    Reviving,
    MovingToNextStage,
    MultiplayerWinnerJumpOffscreen,
    MultiplayerNewTeamRunIn,
}
