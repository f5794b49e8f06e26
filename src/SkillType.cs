public enum SkillType
{
    Active = 0, // active skill
    Passive = 1, // passive skill
    Soul = 2, // soul skill
    Star = 3, // star skill
    TRIGGER = 4 // skill named by UnitStatsBuilder as left out of the stats; no parsed skill has it
};
