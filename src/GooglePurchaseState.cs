/// <summary>
/// Purchase outcomes; PURCHASED is 0, so the default value reads as purchased.
/// </summary>
public enum GooglePurchaseState {
	PURCHASED = 0,
	CANCELED  = 1,
	REFUNDED  = 2
}
