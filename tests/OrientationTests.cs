// The camera follows the screen's orientation, a turn within landscape too.
using System.Collections.Generic;
using Xunit;

public class OrientationTests
{
	[Fact]
	public void TheCameraSnapsToPortraitThenGlidesToLandscapeAndBack()
	{
		// At start the camera sits at the portrait pose (0, 128, -63) and is not gliding.
		// Landscape starts a glide that has not reached (-39, 80, 0) after 0.1 s, but ends there
		// within 20 s at angles (66.7, 90, 0). Portrait then glides back to the first pose.
		List<string> run = Host.Run(Host.NewPrefs(), null,
			"wait 0.05", "show CameraOrientation.IsChanging", "show Camera.main.transform.localPosition",
			"orientation LandscapeLeft", "wait 0.1", "show CameraOrientation.IsChanging", "show Camera.main.transform.localPosition",
			"wait 20", "show CameraOrientation.IsChanging", "show Camera.main.transform.localPosition", "show Camera.main.transform.localEulerAngles",
			"orientation Portrait", "wait 0.1", "show CameraOrientation.IsChanging", "wait 20", "show Camera.main.transform.localPosition", "quit");
		Assert.Equal("False", run.Value("CameraOrientation.IsChanging"));
		Assert.Equal("(0.0, 128.0, -63.0)", run.Value("Camera.main.transform.localPosition"));
		Assert.Equal("True", run.Value("CameraOrientation.IsChanging", 1));
		Assert.NotEqual("(-39.0, 80.0, 0.0)", run.Value("Camera.main.transform.localPosition", 1));
		Assert.Equal("False", run.Value("CameraOrientation.IsChanging", 2));
		Assert.Equal("(-39.0, 80.0, 0.0)", run.Value("Camera.main.transform.localPosition", 2));
		Assert.Equal("(66.7, 90.0, 0.0)", run.Value("Camera.main.transform.localEulerAngles"));
		Assert.Equal("True", run.Value("CameraOrientation.IsChanging", 3));
		Assert.Equal("(0.0, 128.0, -63.0)", run.Value("Camera.main.transform.localPosition", 3));
	}

	[Fact]
	public void ListenersAreToldOncePerRealChange()
	{
		// The bets listen: landscape hides the scroll buttons, portrait shows them again.
		List<string> run = Host.Run(Host.NewPrefs(), null, "wait 0.1", "orientation LandscapeLeft", "wait 0.5", "orientation LandscapeLeft", "wait 0.5", "orientation Portrait", "wait 0.5", "quit");
		Assert.Single(run, "button ButtonBetsScrollLeft: hidden");
		Assert.Single(run, "button ButtonBetsScrollLeft: shown");
	}

	[Fact]
	public void ATurnToTheOtherLandscapeSideMidGlideGlidesToTheEndAndPlayGoesOn()
	{
		// LandscapeRight comes 0.1 s into the glide toward LandscapeLeft, and the camera is still
		// gliding right after it. It then ends at the same landscape position, and the match is in
		// Playtime 20 s later.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 4", "orientation LandscapeLeft", "wait 0.1", "orientation LandscapeRight", "wait 0.1",
			"show CameraOrientation.IsChanging", "wait 20", "show CameraOrientation.IsChanging", "show Camera.main.transform.localPosition", "show GameplayTest.State", "quit");
		Assert.Equal("True", run.Value("CameraOrientation.IsChanging"));
		Assert.Equal("False", run.Value("CameraOrientation.IsChanging", 1));
		Assert.Equal("(-39.0, 80.0, 0.0)", run.Value("Camera.main.transform.localPosition"));
		Assert.Equal("Playtime", run.Value("GameplayTest.State"));
	}
}
