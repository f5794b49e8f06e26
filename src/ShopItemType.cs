/// <summary>
/// Shop item ids of the skill scroll packs SkillInfoDialog sells. No source file gives their
/// numbers, so both are -1, an id no shop item has (GetShopItem finds none).
/// </summary>
public static class ShopItemType
{
    public const int SkillScrollPackOneBasic = -1;
    public const int SkillScrollPackTwoAdvanced = -1;
}
