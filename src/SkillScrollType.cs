public enum SkillScrollType
{
    None,       // e.g. unused slot
    Standard,   // Standard skill scroll
    Ancient     // Ancient skill scroll (higher level)
};
