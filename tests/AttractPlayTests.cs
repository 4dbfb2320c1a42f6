// The menu's attract play between two AI paddles.
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Every run here passes no scene argument, so the host starts at the menu, where two AI paddles
/// play on their own.
/// </summary>
public class AttractPlayTests
{
	[Fact]
	public void TwoPaddlesPlayAndScoreWhileTheMusicPlays()
	{
		// The field placement is read twice, at 20 and at 40 seconds; Value with index 1 picks the
		// second printed line for the same path.
		List<string> run = Host.Run(Host.NewPrefs(), null, "wait 20", "show PuckTest.FieldPlacement", "wait 20", "show PuckTest.FieldPlacement", "wait 50", "quit");
		Assert.Contains("music Music", run);
		Assert.Contains("state Goal", run);
		// Either paddle may lead at that moment, so both names pass.
		Assert.Contains(run.Value("PuckTest.FieldPlacement"), new[] { "PlayerOne", "PlayerTwo" });
		Assert.Contains(run.Value("PuckTest.FieldPlacement", 1), new[] { "PlayerOne", "PlayerTwo" });
		Assert.DoesNotContain(run, l => l.StartsWith("exception"));
	}

	[Fact]
	public void AfterAGoalThePuckIsHiddenThenRespawnedTwoGoalsASide()
	{
		// The short first wait lets the scene start before the first Goal call is made.
		var commands = new List<string> { "wait 0.1" };
		// Each goal gets two reads: at 0.5 s the puck's first child must be inactive, and at 1.05
		// s the puck has respawned and its z is read.
		for (int goal = 0; goal < 4; goal++)
			commands.AddRange(new[] { "call GameplayMenu.Goal PlayerOne", "wait 0.5", "show PuckTest.transform.0.gameObject.activeSelf", "wait 0.55", "show PuckTest.cachedRigidbody.position.z" });
		commands.Add("quit");
		List<string> run = Host.Run(Host.NewPrefs(), null, commands.ToArray());
		Assert.All(Enumerable.Range(0, 4), i => Assert.Equal("False", run.Value("PuckTest.transform.0.gameObject.activeSelf", i)));
		// Scores 1 and 4 respawn on the AI's side (z 11), 2 and 3 on the player's (z -11).
		Assert.Equal(new[] { 11f, -11f, -11f, 11f }, Enumerable.Range(0, 4).Select(i => float.Parse(run.Value("PuckTest.cachedRigidbody.position.z", i))));
	}
}
