// Rules of the tables: the payout (the stake back on a draw, twice on a win) at both tables, none
// in a tournament; the rotating reflectors that let the puck through from one side; the classic
// puck's wall bounce; the Glow paddle's press and release, whether or not a frame runs a physics
// step, and its launch when boxed in.
using System;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[Collection("in-process engine")]
public class TableRuleTests
{
	/// <summary>A table scene, past its countdown.</summary>
	static void Play(string scene)
	{
		HostScenes.Start(scene);
		Stage.Run(4);
	}

	/// <summary>Sets the classic table's score and lets its clock run out.</summary>
	static void EndClassicMatch(int mine, int theirs)
	{
		Gameplay.get.PlayerOneScore = mine;
		Gameplay.get.PlayerTwoScore = theirs;
		// With 1.05 s left, the 0.2 s run (12 frames) takes the clock to zero and ends the match.
		Gameplay.get.TimeLeft = 1.05f;
		Stage.Run(0.2f);
	}

	/// <summary>
	/// Money reads 50 once play starts. A win pays back twice the 50 stake (150, shown +50), a draw
	/// pays back the stake (100, +0), and a loss pays nothing (50, -50).
	/// </summary>
	[Theory]
	[InlineData(3, 1, "YOU WIN!", "+50", 150, "sound Victory")]
	[InlineData(2, 2, "DRAW", "+0", 100, "sound Victory")]
	[InlineData(0, 4, "YOU LOOSE", "-50", 50, "sound Defeat")]
	public void TheResultPaysOutTheStake(int mine, int theirs, string verdict, string profit, int money, string sound)
	{
		AppSettings.Difficulty = Difficulties.Normal;
		Play("Glow");
		Assert.Equal(50, AppSettings.Money);
		GameplayTest.get.PlayerOneScore = mine;
		GameplayTest.get.PlayerTwoScore = theirs;
		GameplayTest.get.TimeLeft = 1.05f;
		Stage.Run(0.2f);
		Assert.Equal(State.Gameover, GameplayTest.get.State);
		Assert.Equal(verdict, UIGame.get.LabelResultsWinLoose.text);
		// The results score is the goal difference: 3 - 1 gives "2" and 0 - 4 gives "-4".
		Assert.Equal((mine - theirs).ToString(), UIGame.get.LabelResultsScore.text);
		Assert.Equal(profit, UIGame.get.LabelResultsMoney.text);
		Assert.Equal(money, AppSettings.Money);
		// The Glow table plays Victory on a draw as well as on a win.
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
		Play("Classic");
		Assert.Equal(50, AppSettings.Money);
		EndClassicMatch(mine, theirs);
		Assert.Equal(State.Gameover, Gameplay.get.State);
		Assert.Equal(verdict, UIGame.get.LabelResultsWinLoose.text);
		Assert.Equal(money, AppSettings.Money);
		// A classic draw has no sound to check, but no classic result may play the Glow table's
		// Victory.
		if (sound != null)
			Assert.Contains(sound, Stage.Lines);
		Assert.DoesNotContain("sound Victory", Stage.Lines);
	}

	[Fact]
	public void TheRotatingReflectorLetsThePuckThroughFromOneSideOnly()
	{
		Play("Glow");
		GameObject reflector = GameObject.FindGameObjectsWithTag("RotatingReflector")[0];
		Rigidbody puck = PuckTest.get.rigidbody;
		puck.velocity = Vector3.zero;
		// With the puck at z = -11 the reflector stays on the layer that hits the puck. Once the
		// puck is at z = 11 it switches to the layer that ignores it and has turned away from 0°.
		puck.position = new Vector3(0, 0, -11);
		Stage.Run(1f / 60);
		Assert.Equal(LayerMask.NameToLayer("Reflector"), reflector.layer);
		puck.position = new Vector3(0, 0, 11);
		Stage.Run(1f / 60);
		Assert.Equal(LayerMask.NameToLayer("DontCollideWithPuck"), reflector.layer);
		Assert.NotEqual(0f, reflector.transform.eulerAngles.y);
	}

	[Theory]
	[InlineData(0, 2, "0")]
	[InlineData(2, 0, "2")]
	public void AClassicTournamentReportsALossAsZeroAndPaysNothing(int mine, int theirs, string reported)
	{
		Play("Classic");
		Nextpeer.Init("key");
		Nextpeer.StartTournament(0);
		// The tournament is started by hand and multiplayer is flagged, so the classic ending
		// takes the tournament path.
		AppSettings.IsMultiplayer = true;
		int money = AppSettings.Money;
		EndClassicMatch(mine, theirs);
		// A 0 to 2 loss reports 0, not -2, while a 2 to 0 win reports 2. Money is unchanged either
		// way, and the game goes back to Menu.
		Assert.Contains("nextpeer: tournament over with score " + reported, Stage.Lines);
		Assert.Equal(money, AppSettings.Money);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	/// <summary>
	/// The box sits at z = 4z turned to 300°, and the puck starts at 2.5z moving by (x, 0, z), so
	/// it always heads at the box. An unchanged Movement after 0.1 s means it passed. Heading -z
	/// and along the (-0.866, 0.5) diagonal pass; heading straight +z bounces.
	/// </summary>
	[Theory]
	[InlineData(0, -1, true)]
	[InlineData(0, 1, false)]
	[InlineData(-0.866f, 0.5f, true)]
	public void TheClassicRotatingReflectorTurnedPast270LetsThePuckThroughFromOneSide(float x, float z, bool through)
	{
		Play("Classic");
		GameObject reflector = Stage.Box("RotatingReflector", new Vector3(0, 0, 4 * z), new Vector3(4, 4, 1));
		reflector.AddComponent<Rigidbody>().isKinematic = true;
		reflector.transform.localEulerAngles = new Vector3(0, 300, 0);
		Puck.get.rigidbody.position = new Vector3(0, 0, 2.5f * z);
		Puck.get.Movement = new Vector3(x, 0, z);
		Stage.Run(0.1f);
		Assert.Equal(through, Puck.get.Movement == new Vector3(x, 0, z));
	}

	[Fact]
	public void TheClassicPuckTurnsAwayFromASideWallItStillTouches()
	{
		Play("Classic");
		// The puck starts at x = 5.1 already moving outward at 0.3. Within a second its x movement
		// must flip and it must be back inside x = 4.9.
		Puck.get.rigidbody.position = new Vector3(5.1f, 0, 0);
		Puck.get.Movement = new Vector3(0.3f, 0, 0);
		Stage.Run(1);
		Assert.True(Puck.get.Movement.x < 0);
		Assert.True(Puck.get.rigidbody.position.x < 4.9f);
	}

	/// <summary>Input on a frame that runs no physics step.</summary>
	static void BetweenSteps(Action input)
	{
		// Runs whole frames until the next frame has no fixed step, then applies the input just
		// before that frame, so the input lands on a frame without physics.
		while (Engine.NextFrameHasFixedStep)
			Engine.Frame();
		input();
		Engine.Frame();
	}

	/// <summary>
	/// Projects a world point through the main camera so it can be used as a touch position.
	/// </summary>
	static Vector3 Screen(Vector3 point) { return Camera.main.WorldToScreenPoint(point); }

	[Fact]
	public void APressAndAReleaseBetweenPhysicsStepsCatchAndLaunchThePuck()
	{
		Play("Glow");
		PuckTest.get.SpawnOnPlayerSide();
		Stage.Run(0.5f);
		// The touch lands on the puck's screen position on a physics-free frame. Three seconds
		// later the puck must be caught, and a release on another such frame must free it within
		// 0.1 s.
		BetweenSteps(() => Engine.Touch(Screen(PuckTest.get.rigidbody.position)));
		Stage.Run(3);
		Assert.True(PuckTest.get.IsCatched);
		BetweenSteps(Engine.Release);
		Stage.Run(0.1f);
		Assert.False(PuckTest.get.IsCatched);
	}

	[Fact]
	public void APaddleBoxedInOnEveryDiagonalStillLaunchesThePuck()
	{
		Play("Glow");
		Engine.Touch(Screen(new Vector3(0, 0, -25)));
		Stage.Run(3);
		foreach (float x in new[] { -5f, 5f })
			foreach (float z in new[] { -5f, 5f })
				Stage.Box("Block", PlayerTest.get.rigidbody.position + new Vector3(x, 0, z), new Vector3(4, 4, 4));
		PuckTest.get.IsCatched = true;
		Engine.Release();
		// The release must not hang: the 0.1 s of frames runs on a worker thread and has to finish
		// within 10 s.
		Assert.True(Task.Run(() => Stage.Run(0.1f)).Wait(10000));
		Assert.False(PuckTest.get.IsCatched);
	}
}
