/// <summary>
/// Skill slots of a hero; the number indexes Hero.assignedSkills (five slots).
/// </summary>
public enum AssignedSlot
{
    active1,
    active2,
    active3,
    passive1,
    passive2,
    nullSlot,
}
