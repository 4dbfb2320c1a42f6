/*
 * Drives the human player's stick from the mouse or touch pointer. While the button is held,
 * Update raycasts the pointer onto this player's half of the floor, clamps that point as the
 * target, and moves the stick part of the remaining gap each frame, steering around reflectors;
 * LateUpdate then keeps the stick inside its half. A press near the puck on this player's half
 * catches it through Puck's shared inHand, Holder and DontCollide fields, and release throws it
 * with the stick's last step. Holding the puck for more than 5 s is a penalty. Nothing moves while
 * Gameplay is over or paused.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class Player : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake; Puck reads currentSpeed through it when the human stick hits the puck.
	/// </summary>
	public static Player get;

	public Players Type;
	public Vector3 targetStickPosition;
	public bool Moving;
	public float currentSpeed;
	public bool maxSpeed;
	/// <summary>
	/// Setting true also makes this stick the Holder and sets DontCollide, so stick contacts are
	/// skipped right after release; setting false leaves both as they were. The puck's first child
	/// and its MeshCollider are active only while it is not held.
	/// </summary>
	public bool PuckCatched
	{
		get
		{
			return Puck.get.inHand;
		}
		set
		{
			Puck.get.inHand = value;
			if(value)
			{
				Puck.get.Holder = gameObject;
				Puck.get.DontCollide = value;
			}

			Puck.get.transform.GetChild(0).gameObject.SetActive (!value);
			Puck.get.gameObject.GetComponent<MeshCollider>().enabled = !value;
		}
	}
	private float puckCatchedTime = 0f;
	private List<GameObject> reflectors;
	private GameObject nearestReflector;
	private float minReflectorDistance = 1.45f;
	private float speed = 40f;
	private Vector3 posOne = Vector3.zero;
	private Vector3 posTwo = Vector3.zero;

	void Awake()
	{
		get = this;
		targetStickPosition = rigidbody.position;
		PuckCatched = false;

		reflectors = GameObject.FindGameObjectsWithTag("OtherReflector").ToList();
		reflectors.AddRange(GameObject.FindGameObjectsWithTag("RotatingReflector"));
	}
	
	void Update ()
	{
		if (Gameplay.get.State == State.Gameover | Gameplay.get.State == State.Pause)
		{
			targetStickPosition = rigidbody.position;
			return;
		}
		// posOne and posTwo hold the last two distinct positions, so deltaPos is the stick's last
		// real step even on frames when it did not move.
		if (posOne != rigidbody.position)
		{
			posTwo = posOne;
			posOne = rigidbody.position;
		}
		Vector3 deltaPos = posOne - posTwo;
		if (IsPuckMine())
		{
			// The held puck is drawn one step ahead of the stick, along its last movement.
			Puck.get.rigidbody.position = rigidbody.position + deltaPos;
			puckCatchedTime += Time.deltaTime;
		}

		// Hold time resets only on a new press, so carrying the puck past 5 s drops it, moves it
		// to the other half and raises OnPenalty.
		if (puckCatchedTime > 5f)
		{
			puckCatchedTime = 0;
			PuckCatched = false;
			Puck.get.PlaceNearEnemy();
			if (Gameplay.get.OnPenalty != null)
				Gameplay.get.OnPenalty();
		}

		RaycastHit hit = new RaycastHit();
		if (Input.GetMouseButton(0))
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			int layerMask = ~(1 << 8 | 1 << 9);
			if (Physics.Raycast(ray, out hit, 100f, layerMask))
			{
				if ((Type == Players.PlayerOne && hit.transform.CompareTag("FloorOne")) ||
					(Type == Players.PlayerTwo && hit.transform.CompareTag("FloorTwo")))
				{
					targetStickPosition = hit.point;
					// The target is limited to x -5.02..5.02 and z -10.45..-0.95, with y flattened
					// to 0.
					targetStickPosition = new Vector3(Mathf.Clamp(targetStickPosition.x, -5.02f, 5.02f), 0f, Mathf.Clamp(targetStickPosition.z, -10.45f, -0.95f));
				}
			}
		}
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit tstHit;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			int layerMask = ~(1 << 8 | 1 << 9);
			if (Physics.Raycast(ray, out tstHit, 100f, layerMask))
			{
				// A catch needs the puck on this player's half and the press within 3 units of it.
				// maxSpeed is raised for 0.1 s on each such press.
				if (Puck.get.FieldPlacement == Type)
				{
					if (!maxSpeed)
						StartCoroutine(ApplyMaxSpeed());
					float distance = Vector3.Distance(Puck.get.rigidbody.position, tstHit.point);
					if (distance < 3f)
						PuckCatched = true;
				}
			}

			puckCatchedTime = 0f;
		}
		if (Input.GetMouseButtonUp(0))
		{
			if (PuckCatched)
			{
				PuckCatched = false;
				// Throw velocity scales with the last step and the frame time: a step of length
				// 0.05 at 0.016 s gives about 0.05 × 2048 × 0.016 ≈ 1.64, and Puck then clamps
				// each component to ±2. A near-still stick gives a small random push instead.
				if (deltaPos.magnitude > 0.01f)
					Puck.get.Movement = deltaPos * 2048f * Time.deltaTime;
				else
					Puck.get.Movement = new Vector3 (Random.Range(-0.5f, 0.5f), 0f, Random.Range(-0.5f, 0.5f));
			}

			// Resetting the target to the current position stops the stick where it was released.
			targetStickPosition = rigidbody.position;
			targetStickPosition.y = 0f;
		}

		Vector3 deltaPosition = targetStickPosition - rigidbody.position;
		// Each frame covers speed × deltaTime of the remaining gap, e.g. 40 × 0.0167 ≈ 0.67, so
		// the stick eases in toward the target.
		Vector3 movement = deltaPosition * speed * Time.deltaTime;
		if (!IsReflectorNear(movement))
		{
			transform.Translate(movement);
		}
		else
		{
			// When the step would come within 1.45 of a reflector, the stick is placed 1.55 from
			// the nearest one, in the direction of this frame's pointer hit point.
			Vector3 dir = hit.point - nearestReflector.transform.position;
			dir.y = 0;
			dir.Normalize();
			float dist = minReflectorDistance + 0.1f;
			Debug.DrawRay(nearestReflector.transform.position, dir*dist, Color.cyan);
			transform.position = nearestReflector.transform.position + dir * dist;
		}
		
		// This is the change in distance from the origin per second, not the true velocity;
		// Puck.CircularRepel maps it to the puck's Speed.
		currentSpeed = (targetStickPosition.magnitude - rigidbody.position.magnitude)/Time.deltaTime;
		currentSpeed = Mathf.Abs(currentSpeed);
	}

	private void FixedUpdate()
	{
		// Physics velocity is discarded so only this script moves the stick.
		if (rigidbody.velocity.magnitude > 0f)
			rigidbody.velocity = Vector3.zero;
	}

	/// <summary>
	/// Also stores the reflector nearest the current position in nearestReflector, which Update
	/// uses. With no reflectors it returns false and leaves nearestReflector as it was.
	/// </summary>
	private bool IsReflectorNear(Vector3 deltaPosition)
	{
		bool isFound = false;
		if (reflectors.Count < 1)
			return isFound;

		nearestReflector = reflectors[0];
		foreach (var reflector in reflectors)
		{
			if (Vector3.Distance(nearestReflector.transform.position, rigidbody.position) > Vector3.Distance(reflector.transform.position, rigidbody.position))
			{
				nearestReflector = reflector;
			}

			if (Vector3.Distance(rigidbody.position + deltaPosition, reflector.transform.position) < minReflectorDistance)
			{
				isFound = true;
			}
		}
		return isFound;
	}
	private void LateUpdate()
	{
		Vector3 originalScale = transform.localScale;
		// The margin is half the x scale plus 0.1: a scale of 2 keeps x in -4.9..4.9 and z in
		// -10.9..-1.1. When the human stick is not holding the puck and a ray toward it hits
		// something within 2.5, the margin grows by 1.4.
		float scale = originalScale.x / 2f + 0.1f;
		float offset = 1.4f;
		if (Type == Players.PlayerOne && !IsPuckMine())
		{
			int layerMask = ~(1 << 9);
			RaycastHit hit;
			Vector3 startPos = rigidbody.position;
			Vector3 dir = Puck.get.rigidbody.position-rigidbody.position;
			if (Physics.Raycast(startPos, dir.normalized, out hit, (offset+scale), layerMask))
			{
				if (hit.distance < offset+scale)
					scale += offset;
			}
		}


		this.rigidbody.position = new Vector3(Mathf.Clamp(rigidbody.position.x, -6f + scale, 6f - scale), 0, Mathf.Clamp(rigidbody.position.z, -12f + scale, 0 - scale));
		// The target is also snapped to the clamped position, so the next frame's target is the
		// stick itself unless the pointer sets a new one.
		this.targetStickPosition = new Vector3(Mathf.Clamp(rigidbody.position.x, -6f + scale, 6f - scale), 0, Mathf.Clamp(rigidbody.position.z, -12f + scale, 0 - scale));
	}

	private bool IsPuckMine()
	{
		if (Puck.get.inHand && Puck.get.Holder == gameObject)
			return true;
		return false;
	}


	private void MoveStick()
	{
		Vector3 target = targetStickPosition;
		Vector3 pos = rigidbody.position;
		Vector3 dir = target - pos;
		dir.Normalize();
		
		if (Vector3.Distance(pos,target) > 0.05f)
		{
			transform.Translate(dir.x * speed * Time.deltaTime, dir.y * speed * Time.deltaTime, dir.z * speed * Time.deltaTime, Space.World);
		}
	}

	private IEnumerator ApplyMaxSpeed()
	{
		// The flag lasts 0.1 s; the press handler starts this coroutine only when the flag is not
		// already set.
		maxSpeed = true;
		yield return new WaitForSeconds(0.1f);
		maxSpeed = false;
	}
}
