/// <summary>
/// Player gender values; Unknown is 0, so the default value is Unknown.
/// </summary>
public enum GoogleGender {
	Unknown = 0,
	Male    = 1,
	Female  = 2
}
