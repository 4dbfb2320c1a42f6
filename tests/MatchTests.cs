// A match at the Glow table, catch and launch, pause, the sound switch.
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// These tests play a match at the Glow table: catching and launching the puck, pausing, and
/// switching the sound.
/// </summary>
public class MatchTests
{
	/// <summary>
	/// This opening is shared. It opens the bets from the menu, picks the 50 stake and starts the
	/// match; 3 s later the money read is the starting 100 minus the stake.
	/// </summary>
	static readonly string[] BetFifty = { "wait 0.1", "click ButtonPlay", "wait 0.5", "click 50", "click ButtonBetsPlay", "wait 3", "show AppSettings.Money" };

	[Fact]
	public void ABetMatchCountsDownPlaysToTheClockAndPaysOut()
	{
		// The touch at (0, -30) keeps the paddle on the player's half. The 150 s wait covers the
		// countdown and the match clock, whose first shown second is 1:59.
		List<string> run = Host.Run(Host.NewPrefs(), null, BetFifty.Concat(new[] { "show PlayerTest.reflectors.Count", "touch 0 -30", "wait 150", "show AppSettings.Money", "quit" }).ToArray());
		Assert.Contains("scene Glow", run);
		Assert.Equal("50", run.Value("AppSettings.Money"));
		Assert.Contains(run.Value("PlayerTest.reflectors.Count"), new[] { "2", "3" });
		Assert.Equal(new[] { "label LabelCountdown: 3", "label LabelCountdown: 2", "label LabelCountdown: 1" }, run.Where(l => l.StartsWith("label LabelCountdown: ") && l.Length > 22));
		// Searching from the Glow scene line skips any countdown or state lines that the menu
		// printed earlier.
		int table = run.IndexOf("scene Glow");
		Assert.True(run.IndexOf("sound Countdown", table) < run.IndexOf("state Playtime", table));
		Assert.Contains("label LabelTime: 1:59", run);
		Assert.Contains("label LabelTime: 0:01", run);
		Assert.Contains("sound Goal", run);
		Assert.Contains("state Gameover", run);
		Assert.Contains("panel PanelResults: shown", run);
		int score = int.Parse(run.Single(l => l.StartsWith("label LabelResultsScore: ")).Substring(25));
		string verdict = run.Single(l => l.StartsWith("label LabelResultsWinLoose: ")).Substring(28);
		Assert.Equal(score > 0 ? "YOU WIN!" : score == 0 ? "DRAW" : "YOU LOOSE", verdict);
		Assert.Contains(score < 0 ? "sound Defeat" : "sound Victory", run);
		// The balance is read after the 50 stake has been taken from 100. A win pays 150, a draw
		// gives back 100, and a loss leaves 50.
		Assert.Equal(score > 0 ? "150" : score == 0 ? "100" : "50", run.Value("AppSettings.Money", 1));
		Assert.DoesNotContain(run, l => l.StartsWith("exception"));
	}

	[Fact]
	public void TheFingerDrivesThePaddleToTheTouchedPointOnItsHalf()
	{
		// After 6 s the paddle has reached (10, -20), printed as -19.9 in z. A touch at z 30, on
		// the AI's half, leaves the target at z -3.7.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 4", "touch 10 -20", "wait 6", "show PlayerTest.cachedRigidbody.position",
			"touch 0 30", "wait 0.1", "show PlayerTest.target", "quit");
		Assert.Equal("(10.0, 0.0, -19.9)", run.Value("PlayerTest.cachedRigidbody.position"));
		Assert.Equal("(0.0, 0.0, -3.7)", run.Value("PlayerTest.target"));
	}

	/// <summary>
	/// This opening is shared. It spawns the puck on the player's side and touches at (0, -11); 3 s
	/// later the puck must read as caught.
	/// </summary>
	static readonly string[] CatchFromPlayerSide = { "wait 4", "call PuckTest.SpawnOnPlayerSide", "touch 0 -11", "wait 3", "show PuckTest.IsCatched" };

	[Fact]
	public void AHeldPuckIsLaunchedOnReleaseAndItsColliderComesBack()
	{
		// While the puck is held, its collider is a trigger. 0.1 s after release its speed is
		// above 10, and 1 s later the collider is solid again.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", CatchFromPlayerSide.Concat(new[] {
			"show PuckTest.cachedCollider.isTrigger", "release", "wait 0.1", "show PuckTest.IsCatched", "show PuckTest.cachedRigidbody.velocity.magnitude",
			"wait 1", "show PuckTest.cachedCollider.isTrigger", "quit" }).ToArray());
		Assert.Equal("True", run.Value("PuckTest.IsCatched"));
		Assert.Equal("True", run.Value("PuckTest.cachedCollider.isTrigger"));
		Assert.Equal("False", run.Value("PuckTest.IsCatched", 1));
		Assert.True(float.Parse(run.Value("PuckTest.cachedRigidbody.velocity.magnitude")) > 10);
		Assert.Equal("False", run.Value("PuckTest.cachedCollider.isTrigger", 1));
	}

	[Fact]
	public void HoldingThePuckOver5SecondsRespawnsItOnTheAISide()
	{
		// IsCatched index 1 is read 5 s after the touch, and the puck is still held. Index 2 is
		// read at 7.4 s, when the puck has been let go and placed on the AI's side, at a z above
		// 0.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", CatchFromPlayerSide.Concat(new[] {
			"wait 2", "show PuckTest.IsCatched", "wait 2.4", "show PuckTest.IsCatched", "show PuckTest.cachedRigidbody.position.z", "quit" }).ToArray());
		Assert.Equal("True", run.Value("PuckTest.IsCatched", 1));
		Assert.Equal("False", run.Value("PuckTest.IsCatched", 2));
		Assert.True(float.Parse(run.Value("PuckTest.cachedRigidbody.position.z")) > 0);
	}

	[Fact]
	public void GoalsRespawnThePuckOnAlternatingSidesTwoAtATime()
	{
		// Each goal is followed by 1.05 s, enough for the respawn, before z is read. A z above 0
		// is the AI's side, so the order is AI, player, player, AI.
		var commands = new List<string> { "wait 4" };
		for (int goal = 0; goal < 4; goal++)
			commands.AddRange(new[] { "call GameplayTest.Goal PlayerOne", "wait 1.05", "show PuckTest.cachedRigidbody.position.z" });
		commands.Add("quit");
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", commands.ToArray());
		Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(i => float.Parse(run.Value("PuckTest.cachedRigidbody.position.z", i)) > 0));
		// Four Goal calls for PlayerOne leave that score label at 4.
		Assert.Contains("label LabelScoreP1: 4", run);
	}

	[Fact]
	public void PauseStopsThePuckAndResumeGivesItBackButNotInTheCountdown()
	{
		// The seven State reads, in order, are: during the countdown after pause and Escape, after
		// pausing at about 5 s, after Resume, after Escape, after a second Escape, 0.2 s after the
		// turn to landscape, and 15 s later.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 1", "click ButtonPause", "key Escape", "wait 0.1", "show GameplayTest.State",
			"wait 4", "click ButtonPause", "wait 0.5", "show GameplayTest.State", "show PuckTest.cachedRigidbody.velocity",
			"click ButtonResume", "wait 0.1", "show GameplayTest.State", "show PuckTest.cachedRigidbody.velocity.magnitude",
			"key Escape", "show GameplayTest.State", "key Escape", "show GameplayTest.State",
			"orientation LandscapeLeft", "wait 0.2", "show GameplayTest.State", "wait 15", "show GameplayTest.State",
			"click ButtonPause", "wait 0.5", "click ButtonMainMenu", "wait 0.1", "quit");
		Assert.Equal(new[] { "Countdown", "Pause", "Playtime", "Pause", "Playtime", "Pause", "Playtime" },
			Enumerable.Range(0, 7).Select(i => run.Value("GameplayTest.State", i)));
		// While paused, the puck's velocity is zero; after Resume it moves again.
		Assert.Equal("(0.0, 0.0, 0.0)", run.Value("PuckTest.cachedRigidbody.velocity"));
		Assert.NotEqual("0", run.Value("PuckTest.cachedRigidbody.velocity.magnitude"));
		Assert.Contains("panel PanelPause: shown", run);
		Assert.Contains("panel PanelPause: hidden", run);
		Assert.Equal("scene Menu", run.Last(l => l.StartsWith("scene ")));
	}

	[Fact]
	public void APauseDuringTheGoalHoldsUntilResume()
	{
		// The pause comes 0.2 s after the goal. TimeLeft is the same across one more second, so
		// the clock stands still while paused. 1.1 s after Resume, play is back in Playtime.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 4", "call GameplayTest.Goal PlayerOne", "wait 0.2", "click ButtonPause", "wait 2",
			"show GameplayTest.State", "show GameplayTest.TimeLeft", "wait 1", "show GameplayTest.TimeLeft", "click ButtonResume", "wait 1.1", "show GameplayTest.State", "quit");
		Assert.Equal("Pause", run.Value("GameplayTest.State"));
		Assert.Equal(run.Value("GameplayTest.TimeLeft"), run.Value("GameplayTest.TimeLeft", 1));
		Assert.Equal("Playtime", run.Value("GameplayTest.State", 1));
	}

	[Fact]
	public void TheSoundSwitchChangesTheButtonsSprites()
	{
		// Both sprites of the volume button switch together: Sound and Sound_tap when sound is on,
		// mute_butt and mute_butt_tap when it is off.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 0.1", "show UIGame.ButtonVolume.normalSprite", "click ButtonVolume",
			"show UIGame.ButtonVolume.normalSprite", "show UIGame.ButtonVolume.pressedSprite", "click ButtonVolume", "show UIGame.ButtonVolume.pressedSprite", "quit");
		Assert.Equal("Sound", run.Value("UIGame.ButtonVolume.normalSprite"));
		Assert.Equal("mute_butt", run.Value("UIGame.ButtonVolume.normalSprite", 1));
		Assert.Equal("mute_butt_tap", run.Value("UIGame.ButtonVolume.pressedSprite"));
		Assert.Equal("Sound_tap", run.Value("UIGame.ButtonVolume.pressedSprite", 1));
	}
}
