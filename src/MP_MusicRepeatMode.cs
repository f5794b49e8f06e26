/// <summary>
/// Repeat settings for the music player; Default is the zero value.
/// </summary>
public enum MP_MusicRepeatMode {
	Default,
	None,
	One,
	All
}
