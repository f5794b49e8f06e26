/// <summary>
/// Shuffle settings for the music player; Default is the zero value.
/// </summary>
public enum MP_MusicShuffleMode {
	Default,
	Off,
	Songs,
	Albums
}
