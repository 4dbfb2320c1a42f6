// The puck's rules that the attract play and the match rest on: respawn after 15 s on one half,
// the slow-down by speed band, the top speed, Contact with walls, and the pooled hit effects.
using UnityEngine;
using Xunit;

[Collection("in-process engine")]
public class PuckRuleTests
{
	[Fact]
	public void APuckLeftOnOneHalfFor15SecondsIsRespawnedOnTheOther()
	{
		PuckTest puck = null;
		Stage.Start("Menu", () => puck = Stage.MenuPuck());
		// The menu puck starts at z 11 and is still there at 14.5 s. By 15.2 s it is at -11, and
		// after another 15.2 s it is back, so the timer restarts on each respawn.
		Stage.Run(14.5f);
		Assert.Equal(11f, puck.rigidbody.position.z);
		Stage.Run(0.7f);
		Assert.Equal(-11f, puck.rigidbody.position.z);
		Stage.Run(15.2f);
		Assert.Equal(11f, puck.rigidbody.position.z);
	}

	[Theory]
	[InlineData(5f, 0.0005f)]
	[InlineData(50f, 0.0003f)]
	[InlineData(200f, 0f)]
	public void EachSpeedBandSlowsByItsOwnShareAStep(float speed, float share)
	{
		PuckTest puck = null;
		Stage.Start("Menu", () => puck = Stage.MenuPuck());
		Stage.Run(0.1f);
		puck.rigidbody.velocity = new Vector3(0, 0, speed);
		Stage.Run(1f);
		// This counts 50 physics steps in one second. At 5 the result is about 4.876, at 50 about
		// 49.26, and 200 is not slowed.
		Assert.Equal(speed * System.Math.Pow(1 - share, 50), puck.rigidbody.velocity.magnitude, 2);
	}

	[Fact]
	public void SpeedIsCappedAt260AndAWallHitSetsContactUntilThePuckLeaves()
	{
		PuckTest puck = null;
		Stage.Start("Menu", () =>
		{
			puck = Stage.MenuPuck();
			// The wall's inner face is at x 22 (27 - 10 / 2), in the puck's path.
			Stage.Box("WallRight", new Vector3(27, 1, 11), new Vector3(10, 4, 40));
		});
		Stage.Run(0.1f);
		puck.rigidbody.velocity = new Vector3(520, 0, 0);
		Stage.Run(1f / 60);
		// 520 is cut to 260 within one frame.
		Assert.Equal(260f, puck.rigidbody.velocity.magnitude, 2);
		for (int frame = 0; frame < 30 && puck.rigidbody.velocity.x > 0; frame++)
			Stage.Run(1f / 60);
		Assert.True(puck.rigidbody.velocity.x < 0);
		// Contact holds on the frame of the bounce and is cleared 0.1 s after the puck moves off.
		Assert.True(puck.Contact);
		Stage.Run(0.1f);
		Assert.False(puck.Contact);
	}

	[Fact]
	public void HitEffectsComeFromTheirPoolAndAtMostThreeShowAtOnce()
	{
		HostScenes.Start("Menu");
		int most = 0, frames = 0;
		while (frames++ < 1800)
		{
			Engine.Frame();
			most = System.Math.Max(most, PuckTest.get.PrefabPuckHit.CountSpawned());
		}
		// Over 1800 frames of attract play at least one hit and never more than three are spawned
		// at once. After 1.1 s fewer remain, so they go back to the pool.
		Assert.InRange(most, 1, 3);
		Stage.Run(1.1f);
		Assert.True(PuckTest.get.PrefabPuckHit.CountSpawned() < most);
	}
}
