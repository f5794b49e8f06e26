/// <summary>
/// Playback states a native music player can report to the game.
/// </summary>
public enum MP_MusicPlaybackState {
	Stopped,
	Playing,
	Paused,
	MPMInterrupted,
	SeekingForward,
	SeekingBackward
}
