/// <summary>
/// Shop pane borders; the number is the rarity number GlobalAssets.GetShopBorder(int) takes
/// (2 Rare, 3 SuperRare, 4 Epic, as StarterPackPromoDialog passes for its packs).
/// </summary>
public enum ShopBorderType
{
    Blue = 2,
    Purple = 3,
    Yellow = 4,
}
