/// <summary>
/// Purchase outcome codes 0 to 3; SUCCSES is zero and the default.
/// </summary>
public enum WP8PurchaseCodes
{
    SUCCSES = 0,
    CANCELED = 1,
    ERROR = 2,
    PURCHASED = 3,
}
