/// <summary>
/// Delivery modes for multiplayer messages; GP_RTM_PackageType below repeats the same two values.
/// </summary>
public enum GP_RTM_MessageType {
	Reliable = 0,
	Unreliable = 1
}


public enum GP_RTM_PackageType {
	RELIABLE = 0,
	UNRELIABLE = 1
}
