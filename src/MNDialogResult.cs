/// <summary>
/// Native dialog results; the same values as IOSDialogResult plus CLOSED at 5.
/// </summary>
public enum MNDialogResult {
	YES 	 = 0,
	NO 		 = 1,
	RATED 	 = 2,
	REMIND 	 = 3,
	DECLINED = 4,
    CLOSED   = 5
}
