/// <summary>
/// Purchase product kind: Consumable, which is 0 and the default, or Durable.
/// </summary>
public enum WP8PurchaseProductType
{
    Consumable = 0,
    Durable = 1,
}
