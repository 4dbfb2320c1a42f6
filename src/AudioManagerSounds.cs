public partial class AudioManager
{
	/// <summary>
	/// Each value is the name of a clip in SoundList.
	/// </summary>
	public enum Sounds
	{
		Countdown,
		Goal,
		Collision,
		Victory,
		Defeat,
		YouWon,
		Loser
	}

	/// <summary>
	/// Each value is the name of a clip in MusicList.
	/// </summary>
	public enum Music
	{
		Music
	}
}
