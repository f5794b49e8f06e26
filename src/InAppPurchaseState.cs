/// <summary>
/// Outcomes a store transaction can report; Purchased is the zero default.
/// </summary>
public enum InAppPurchaseState {
	Purchased,
	Failed,
	Deferred,
	Restored
}
