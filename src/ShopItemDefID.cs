/// <summary>
/// Shop item ids the menus ask for by name. 120 is the keeper's chest food storage upgrade:
/// TheHonestMerchant.ApplyPurchase doubles the food storage when item 120 is bought.
/// </summary>
public static class ShopItemDefID
{
    public const int KeepersChestFoodStorageUpgrade = 120;
}
