/// <summary>
/// Purchase outcomes; Success is the zero default, and each failure names its cause.
/// </summary>
public enum PurchaseResult {
	Success,
	NotLoggedIn,
	NotEnoughCurrency,
	UnknownError
}
