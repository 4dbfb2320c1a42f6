// Rules of the tables: the payout (the stake back on a draw, twice on a win) at both tables, and
// the Glow table's rotating reflector that lets the puck through from one side.
using UnityEngine;
using Xunit;

[Collection("in-process engine")]
public class TableRuleTests
{
	[Theory]
	[InlineData(3, 1, "YOU WIN!", "+50", 150, "sound Victory")]
	[InlineData(2, 2, "DRAW", "+0", 100, "sound Victory")]
	[InlineData(0, 4, "YOU LOOSE", "-50", 50, "sound Defeat")]
	public void TheResultPaysOutTheStake(int mine, int theirs, string verdict, string profit, int money, string sound)
	{
		AppSettings.Difficulty = Difficulties.Normal;
		HostScenes.Start("Glow");
		Stage.Run(4);
		Assert.Equal(50, AppSettings.Money);
		GameplayTest.get.PlayerOneScore = mine;
		GameplayTest.get.PlayerTwoScore = theirs;
		GameplayTest.get.TimeLeft = 1.05f;
		Stage.Run(0.2f);
		Assert.Equal(State.Gameover, GameplayTest.get.State);
		Assert.Equal(verdict, UIGame.get.LabelResultsWinLoose.text);
		Assert.Equal((mine - theirs).ToString(), UIGame.get.LabelResultsScore.text);
		Assert.Equal(profit, UIGame.get.LabelResultsMoney.text);
		Assert.Equal(money, AppSettings.Money);
		Assert.Contains(sound, Stage.Lines);
		Assert.True(UIGame.get.PanelsResults.TrueForAll(p => p.gameObject.activeSelf));
	}

	[Theory]
	[InlineData(2, 0, "YOU WIN!", 150, "sound YouWon")]
	[InlineData(1, 1, "DRAW", 100, null)]
	[InlineData(0, 1, "YOU LOOSE", 50, "sound Loser")]
	public void TheClassicResultPaysOutTheStake(int mine, int theirs, string verdict, int money, string sound)
	{
		AppSettings.Difficulty = Difficulties.Normal;
		HostScenes.Start("Classic");
		Stage.Run(4);
		Assert.Equal(50, AppSettings.Money);
		Gameplay.get.PlayerOneScore = mine;
		Gameplay.get.PlayerTwoScore = theirs;
		Gameplay.get.TimeLeft = 1.05f;
		Stage.Run(0.2f);
		Assert.Equal(State.Gameover, Gameplay.get.State);
		Assert.Equal(verdict, UIGame.get.LabelResultsWinLoose.text);
		Assert.Equal(money, AppSettings.Money);
		if (sound != null)
			Assert.Contains(sound, Stage.Lines);
		Assert.DoesNotContain("sound Victory", Stage.Lines);
	}

	[Fact]
	public void TheRotatingReflectorLetsThePuckThroughFromOneSideOnly()
	{
		HostScenes.Start("Glow");
		Stage.Run(4);
		GameObject reflector = GameObject.FindGameObjectsWithTag("RotatingReflector")[0];
		Rigidbody puck = PuckTest.get.rigidbody;
		puck.velocity = Vector3.zero;
		puck.position = new Vector3(0, 0, -11);
		Stage.Run(1f / 60);
		Assert.Equal(LayerMask.NameToLayer("Reflector"), reflector.layer);
		puck.position = new Vector3(0, 0, 11);
		Stage.Run(1f / 60);
		Assert.Equal(LayerMask.NameToLayer("DontCollideWithPuck"), reflector.layer);
		Assert.NotEqual(0f, reflector.transform.eulerAngles.y);
	}
}
