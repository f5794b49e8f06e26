/// <summary>
/// Weapon classes; 8 and 11 are unnamed, so casting either gives a value outside the listed
/// members.
/// </summary>
public enum WeaponClassType
{
    None = 0,
    OneHandedSlashing = 1,
    TwoHandedSlashing = 2,
    OneHandedStabbing = 3,
    TwoHandedStabbing = 4,
    OneHandedHacking = 5,
    TwoHandedHacking = 6,
    Bow = 7,
    Wand = 9,
    Staff = 10,
    Fist = 12,
}
