// DisplayFPS, LookAtCamera, UIViewport, Extensions, Helpers and the AI speeds.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SmallPartsTests
{
	[Fact]
	public void TheFrameTimeTheTurnedSignAndTheViewportFollowTheCameras()
	{
		// Reads the turned sign and the UI camera in portrait, then again after turning to
		// landscape.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 3", "show LookAtCamera.angleY", "show LookAtCamera.transform.localEulerAngles.y",
			"show UIViewport.camera.rect", "show UIViewport.camera.rect.height", "show UIViewport.camera.orthographicSize",
			"orientation LandscapeLeft", "wait 20", "show UIViewport.camera.rect", "quit");
		// At a 60 fps frame step, the frame-time display prints 16.7 ms.
		Assert.Contains("gui 16.7 ms (60 fps)", run);
		// The sign stands at (30, 0, 0); the camera's portrait pose is (0, 128, -63); Error is 90.
		double expected = -Math.Atan2(63, 30) * 180 / Math.PI + 90;
		Assert.Equal(expected, double.Parse(run.Value("LookAtCamera.angleY")), 3);
		Assert.Equal(expected, double.Parse(run.Value("LookAtCamera.transform.localEulerAngles.y")), 3);
		// The UI camera's orthographic size must equal its viewport rect height.
		Assert.Equal(run.Value("UIViewport.camera.rect.height"), run.Value("UIViewport.camera.orthographicSize"));
		// Value(..., 1) is the rect read after the turn, and the turn must change it.
		Assert.NotEqual(run.Value("UIViewport.camera.rect"), run.Value("UIViewport.camera.rect", 1));
	}

	[Fact]
	public void NextAndPreviousStepThroughAnEnumAndStopAtTheEnds()
	{
		// Next and Previous stop at the first and last members rather than wrapping around. On a
		// plain int they throw ArgumentException.
		Assert.Equal(Difficulties.Normal, Difficulties.Easy.Next());
		Assert.Equal(Difficulties.Inferno, Difficulties.Inferno.Next());
		Assert.Equal(Difficulties.Hell, Difficulties.Hardcore.Previous());
		Assert.Equal(Difficulties.Easy, Difficulties.Easy.Previous());
		Assert.Throws<ArgumentException>(() => 5.Next());
		Assert.Throws<ArgumentException>(() => 5.Previous());
	}

	[Fact]
	public void IsInRangeIsOpenAtMinAndClosedAtMax()
	{
		Assert.False(1f.IsInRange(1, 2));
		Assert.True(1.5f.IsInRange(1, 2));
		Assert.True(2f.IsInRange(1, 2));
		Assert.False(2.1f.IsInRange(1, 2));
	}
}

[Collection("in-process engine")]
public class AISpeedTests
{
	/// <summary>
	/// Reads the z of a private Vector3 instance field by reflection. It throws if the field is
	/// missing, and the cast fails if the field is not a Vector3.
	/// </summary>
	static float Depth(object ai, string field) { return ((Vector3)ai.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ai)).z; }

	/// <summary>
	/// The classic AI's defence depth stops at 9 from Hell upward, while the match AI's keeps
	/// rising to 34.
	/// </summary>
	[Theory]
	[InlineData(Difficulties.Easy, 7f, 4f, 14f, 4f)]
	[InlineData(Difficulties.Normal, 10f, 6f, 17f, 6f)]
	[InlineData(Difficulties.Hard, 13f, 8f, 20f, 8f)]
	[InlineData(Difficulties.Hell, 13.5f, 9f, 28.5f, 9f)]
	[InlineData(Difficulties.Hardcore, 16f, 10f, 31f, 9f)]
	[InlineData(Difficulties.Inferno, 19f, 11f, 34f, 9f)]
	public void EachDifficultyHasItsSpeedAndDefenceDepth(Difficulties difficulty, float matchSpeed, float classicSpeed, float matchDepth, float classicDepth)
	{
		// An empty scene is enough, since both paddle components are added by hand to objects
		// named StickTwo.
		Stage.Start("Speeds", () => { });
		AITest match = new GameObject("StickTwo").AddComponent<AITest>();
		match.ChangeDifficulty(difficulty);
		Assert.Equal(matchSpeed, match.GetSpeed());
		Assert.Equal(matchDepth, Depth(match, "targetDifficultyPosition"));
		AI classic = new GameObject("StickTwo").AddComponent<AI>();
		classic.ChangeDifficulty(difficulty);
		Assert.Equal(classicSpeed, classic.GetSpeed());
		Assert.Equal(classicDepth, Depth(classic, "targetDifficultyPosition"));
		// ChangeDifficulty also stores the difficulty in AppSettings.
		Assert.Equal(difficulty, AppSettings.Difficulty);
	}
}
