/// <summary>
/// The sound objects that IngamePoints reads: the level's sound library and the audio manager
/// that plays into it.
/// </summary>
public enum ReadType
{
	SoundLibrary,
	AudioManager
}
