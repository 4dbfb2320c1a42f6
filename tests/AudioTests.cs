// Sounds and music by name, pooled collision sounds, clearing, volume and IsPlaying.
using System.Collections.Generic;
using Xunit;

/// <summary>
/// These tests check sounds and music by name, the reuse of collision sounds, clearing of finished
/// sounds, volume and IsPlaying.
/// </summary>
public class AudioTests
{
	[Fact]
	public void SoundsPlayByNameAndAreClearedOnceFinished()
	{
		// An unknown name makes PlaySound print False and Goal makes it print True, so PlaySound
		// index 0 is Nothing and index 1 is Goal. After 2.5 s the Goal sound has ended while the
		// music still plays, which leaves one object in instantiatedObjects.
		List<string> run = Host.Run(Host.NewPrefs(), null, "call AudioManager.PlaySound Nothing", "call AudioManager.PlaySound Goal",
			"call AudioManager.IsPlaying Goal", "wait 2.5", "call AudioManager.IsPlaying Goal", "call AudioManager.IsPlaying Music",
			"show AudioManager.instantiatedObjects.Count", "quit");
		Assert.Equal("False", run.Value("AudioManager.PlaySound"));
		Assert.Contains("sound Goal", run);
		Assert.Equal("True", run.Value("AudioManager.PlaySound", 1));
		Assert.Equal("True", run.Value("AudioManager.IsPlaying"));
		Assert.Equal("False", run.Value("AudioManager.IsPlaying", 1));
		Assert.Equal("True", run.Value("AudioManager.IsPlaying", 2));
		Assert.Equal("1", run.Value("AudioManager.instantiatedObjects.Count"));
	}

	[Fact]
	public void CollisionSoundsComeBackToThePool()
	{
		// The manager must keep one child after two plays, so the second Collision call reuses the
		// first, finished object and does not add another.
		List<string> run = Host.Run(Host.NewPrefs(), null, "call AudioManager.PlaySound Collision", "wait 2.5",
			"call AudioManager.PlaySound Collision", "show AudioManager.transform.childCount", "quit");
		Assert.Equal("1", run.Value("AudioManager.transform.childCount"));
	}

	[Fact]
	public void TheVolumeOfPlayingSoundsFollowsTheSoundSetting()
	{
		// In Glow, after 4 s the first instantiated object is the music. The two volume clicks
		// take its volume to 0 and back to 1, so a sound that is already playing follows the
		// setting.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 4", "show AudioManager.instantiatedObjects.0.name",
			"click ButtonVolume", "show AudioManager.instantiatedObjects.0.audio.volume",
			"click ButtonVolume", "show AudioManager.instantiatedObjects.0.audio.volume", "quit");
		Assert.Equal("Audio. Music: Music", run.Value("AudioManager.instantiatedObjects.0.name"));
		Assert.Equal("0", run.Value("AudioManager.instantiatedObjects.0.audio.volume"));
		Assert.Equal("1", run.Value("AudioManager.instantiatedObjects.0.audio.volume", 1));
	}
}
