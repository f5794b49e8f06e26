public enum TeamFilter
{
    None = 0, // this does not filter teams, but should never be used for a skill, but rather as a default
    Ally = 1, // this filters to allies of the caster only
    Enemy = 2, // this filters to enemies of the caster only
    Self = 3, // this targets the caster only
    All = 4, // this filters all teams, but is a bit useless for single target skills
};
