/// <summary>
/// Passive event kinds; Unknown is -1, so the zero default is SkillScrolls, not Unknown.
/// </summary>
public enum PassiveEventType
{
    Unknown = -1,
    SkillScrolls = 0,
    TrainingPoints = 1,
    SkillPoints = 2,
    Gems = 3,
    Gold = 4
}
