/// <summary>
/// Keys of the override settings SkillApplyToGroup writes; end (0) closes the list.
/// </summary>
public enum DEApplyKey
{
    end,
    team,
    selection,
    formation,
    skills,
    unitState,
    optional,
    requirements,
    effects,
    instanceCount,
}
