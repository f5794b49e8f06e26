/// <summary>
/// Shop item ids of the skill scroll packs SkillInfoDialog sells, as the shop data numbers them.
/// </summary>
public static class ShopItemType
{
    public const int SkillScrollPackOneBasic = 61;
    public const int SkillScrollPackTwoAdvanced = 62;
}
