/// <summary>
/// Option enums for iOS native calls: image sources, purchase kinds, yes or no flags, social
/// actions and events, and device idiom.
/// </summary>
public enum ISN_ImageSource {
	Library = 0,
	Album = 1,
	Camera = 2
}

public enum ISN_InAppType {
	Consumable = 0,
	NonConsumable = 1
}

/// <summary>
/// Yes is 0, so a default or zero value means Yes, unlike a plain bool.
/// </summary>
public enum ISN_Bool {
	Yes = 0,
	No = 1
}

public enum ISN_SoomlaAction {
	UPDATE_STATUS,
	UPDATE_STORY,
	UPLOAD_IMAGE,
	GET_CONTACTS,
	GET_FEED
}

public enum ISN_SoomlaEvent {
	STARTED   = 1,
	FINISHED  = 2,
	CANCELLED = 3,
	FAILED    = 4
}

public enum ISN_InterfaceIdiom {
	Phone     = 0,
	Pad       = 1,
	Undefined = -1
}
