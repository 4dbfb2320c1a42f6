/*
 * Passes each enable of this object to DeactivateParticle's own OnEnable.
 */
using UnityEngine;

public class PuckSpawnPool : DeactivateParticle {

	void OnEnable () {
		base.OnEnable();
	}
}
