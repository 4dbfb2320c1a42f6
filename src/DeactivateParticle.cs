using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the pooled hit and spawn effects: each time one is turned on it goes back to its pool
/// after LifeTime seconds, so CountSpawned counts only the effects still showing.
/// </summary>
public class DeactivateParticle : MonoBehaviour
{
	public float LifeTime = 1f;

	protected void OnEnable()
	{
		StartCoroutine(Deactivate());
	}

	IEnumerator Deactivate()
	{
		yield return new WaitForSeconds(LifeTime);
		gameObject.Recycle();
	}
}
