// A match at the classic table (Gameplay, Player, AI, Puck).
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ClassicTests
{
	[Fact]
	public void AClassicMatchCountsDownPlaysToTheClockAndShowsTheResult()
	{
		// The touch at (0, -8) gives the player's paddle a place to go. The 100 s wait covers the
		// countdown and the whole match clock, whose first shown second is 1:29.
		List<string> run = Host.Run(Host.NewPrefs(), "Classic", "touch 0 -8", "wait 100", "quit");
		// The prefix "label LabelCountdown: " is 22 characters long, so the length filter drops a
		// blank countdown label and keeps only the numbered steps.
		Assert.Equal(new[] { "label LabelCountdown: 3", "label LabelCountdown: 2", "label LabelCountdown: 1" }, run.Where(l => l.StartsWith("label LabelCountdown: ") && l.Length > 22));
		Assert.True(run.IndexOf("sound Countdown") < run.IndexOf("state Playtime"));
		Assert.Contains("label LabelTime: 1:29", run);
		Assert.Contains("label LabelTime: 0:01", run);
		Assert.Contains("sound Goal", run);
		Assert.Contains("panel PanelResults: shown", run);
		// Substring(25) skips the 25-character prefix "label LabelResultsScore: ", and
		// Substring(28) on the next line does the same for the 28-character verdict prefix.
		int score = int.Parse(run.Single(l => l.StartsWith("label LabelResultsScore: ")).Substring(25));
		// The verdict follows the sign of the score: above zero wins, zero draws and below zero
		// loses, in the exact text the game prints.
		Assert.Equal(score > 0 ? "YOU WIN!" : score == 0 ? "DRAW" : "YOU LOOSE", run.Single(l => l.StartsWith("label LabelResultsWinLoose: ")).Substring(28));
		Assert.DoesNotContain(run, l => l.StartsWith("exception"));
	}

	/// <summary>
	/// This opening is shared by two tests. The 3.3 s wait outlasts the countdown, then a touch at
	/// the centre takes the puck, and inHand is read 0.5 s later as index 0.
	/// </summary>
	static readonly string[] Catch = { "wait 3.3", "touch 0 0", "wait 0.5", "show Puck.inHand" };

	[Fact]
	public void ATouchOnThePuckCatchesItAndReleaseThrowsItAlongTheLastMove()
	{
		// The move to (3, -4) just before release gives the last move a direction, so the thrown
		// puck must move faster than 0.5.
		List<string> run = Host.Run(Host.NewPrefs(), "Classic", Catch.Concat(new[] { "touch 3 -4", "wait 0.05", "release", "show Puck.inHand", "show Puck.Movement.magnitude", "quit" }).ToArray());
		Assert.Equal("True", run.Value("Puck.inHand"));
		Assert.Equal("False", run.Value("Puck.inHand", 1));
		Assert.True(float.Parse(run.Value("Puck.Movement.magnitude")) > 0.5f);
	}

	[Fact]
	public void HoldingThePuckOver5SecondsPlacesItOnTheOpponentsHalf()
	{
		// inHand index 1 is read 4.5 s after the touch, and the puck is still held. Index 2 is
		// read at 5.3 s, past the 5 s limit, and by then the puck has been placed at a z above 1.
		List<string> run = Host.Run(Host.NewPrefs(), "Classic", Catch.Concat(new[] { "wait 4", "show Puck.inHand", "wait 0.8", "show Puck.inHand", "show Puck.rigidbody.position.z", "quit" }).ToArray());
		Assert.Equal("True", run.Value("Puck.inHand", 1));
		Assert.Equal("False", run.Value("Puck.inHand", 2));
		Assert.True(float.Parse(run.Value("Puck.rigidbody.position.z")) > 1);
	}

	[Fact]
	public void PauseVolumeRotationAndTheMainMenu()
	{
		// The pause at 1 s falls inside the countdown, so the state still reads Countdown. At
		// about 6 s, pausing stops the puck and Resume starts it again. The first main-menu click
		// comes before the pause panel is open, and only the last scene line is checked.
		List<string> run = Host.Run(Host.NewPrefs(), "Classic", "wait 1", "click ButtonPause", "wait 0.1", "show Gameplay.State", "wait 5",
			"click ButtonPause", "show Puck.Movement", "click ButtonResume", "show Puck.Movement", "show Gameplay.State",
			"click ButtonVolume", "show UIGame.ButtonVolume.normalSprite", "orientation LandscapeLeft", "wait 0.1", "show UIGame.Root.manualHeight",
			"show Time.timeScale", "wait 1", "show Time.timeScale", "click ButtonMainMenu", "click ButtonPause", "click ButtonMainMenu", "wait 0.1", "quit");
		Assert.Equal("Countdown", run.Value("Gameplay.State"));
		Assert.Equal("(0.0, 0.0, 0.0)", run.Value("Puck.Movement"));
		Assert.NotEqual("(0.0, 0.0, 0.0)", run.Value("Puck.Movement", 1));
		Assert.Contains("panel PanelPause: shown", run);
		Assert.Equal("Playtime", run.Value("Gameplay.State", 1));
		Assert.Equal("mute_butt", run.Value("UIGame.ButtonVolume.normalSprite"));
		// 650 is the root's manual height after the turn to landscape.
		Assert.Equal("650", run.Value("UIGame.Root.manualHeight"));
		// Just after the turn, time runs almost stopped; this is 1E-06 as the float prints it, and
		// one second later the time scale is back to 1.
		Assert.Equal("1E-06", run.Value("Time.timeScale"));
		Assert.Equal("1", run.Value("Time.timeScale", 1));
		Assert.Equal("scene Menu", run.Last(l => l.StartsWith("scene ")));
	}
}
