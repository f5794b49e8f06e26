/// <summary>
/// Skin choice; None is 100, so default(UnitSkin) is Normal, not None.
/// </summary>
public enum UnitSkin
{
    Normal = 0,
    Skin1 = 1,
    Skin2 = 2,
    None = 100,
}
