/*
 * Spins a reflector during Playtime or Goal, either orbiting its Torque child or turning in place
 * at a random speed. For RotatingReflector-tagged objects it compares the puck's angle around
 * Center with the reflector's yaw and swaps the layer so the puck collides from one side only.
 */
using System;
using UnityEngine;

public class Rotator : CachedComponent
{
	public GameObject Center;
	public float AngleReflector = 0, AnglePuck = 0, AngleRelative = 0;
	public bool IsTriggering = false;

	private Transform torque;
	private Transform puckTransform;
	private Transform centerTransform;

	private int layerReflector;
	private int layerDontCollideWithPuck;

	private float rotationSpeed;
	
	void Awake ()
	{
		torque = transform.FindChild("Torque");

		// Degrees added about local z on every frame when there is no Torque child, so the spin
		// speed depends on frame rate.
		rotationSpeed = UnityEngine.Random.Range(-.9f, .9f);

		if (Center != null) {
			centerTransform = Center.transform;
		}

		layerReflector = LayerMask.NameToLayer("Reflector");
		layerDontCollideWithPuck = LayerMask.NameToLayer("DontCollideWithPuck");
	}
	
	void Start () 
	{
		puckTransform = PuckTest.@get.transform; // cache
	}
	
	void Update ()
	{
		Rotate();
		
		if (CompareTag("RotatingReflector"))
		{
			CheckSide();
		}
	}
	
	private void Rotate()
	{
		if (torque != null)
		{
			if (GameplayTest.@get.State == State.Playtime || GameplayTest.@get.State == State.Goal)
				cachedTransform.RotateAround(torque.position, Vector3.up, 15 * Time.deltaTime);
		}
		else
		{
			if (GameplayTest.@get.State == State.Playtime || GameplayTest.@get.State == State.Goal)
				cachedTransform.Rotate(0, 0, rotationSpeed);
		}
	}
	
	private void CheckSide()
	{
		IsTriggering = Vector3.Distance(torque.position, puckTransform.position) < 8f; // red area fully collidable
		
		Vector3 v = puckTransform.position - centerTransform.position;
		v = puckTransform.InverseTransformDirection(v);
		AnglePuck = Mathf.Atan2(v.z, v.x) * Mathf.Rad2Deg;
		
		AngleReflector = cachedTransform.eulerAngles.y;
		
		// Example: reflector 30, puck -45 gives (30+45-60+360)%360 = 15, inside 0–180; C# % keeps
		// the sign, so a negative sum falls to the else branch.
		AngleRelative = (AngleReflector - AnglePuck - Mathf.Abs(2 * AngleReflector) + 360) % 360; 
		
		if (AngleRelative > 0 && AngleRelative < 180)
		{
			// PUCK IS COLLIDING
			if (!IsTriggering) // when red is fully collidable, this is not needed
			{
				gameObject.layer = layerReflector;
			}
		}
		else
		{
			// PUCK IS NOT COLLIDING
			gameObject.layer = layerDontCollideWithPuck;
		}
	}
}
