/*
 * Moves the puck by its Movement vector each frame, scaled by Speed, while the match is in play,
 * and works out which half it is on from the floor below it. Stalls on either axis are broken with
 * random nudges, and the position is clamped to the table, with more room toward a gate.
 * LateUpdate finds nearby colliders, and Collision answers each one by tag: walls turn one
 * component away, sticks, blocks and reflectors push the puck off their centre, and gates call
 * Gameplay.Goal. While Player holds the puck through the shared inHand and Holder fields, the puck
 * neither moves on its own nor collides.
 */
using UnityEngine;

public class Puck : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake; Gameplay and Player move and read the puck through it.
	/// </summary>
	public static Puck get;

	/// <summary>
	/// Multiplier on Movement. CircularRepel sets it to between 10 and 15 when the human stick hits
	/// the puck, and it keeps that value until the next such hit.
	/// </summary>
	public float Speed = 1.0f;

	public GameObject Holder;
	public Vector3 Movement; // direction
	public Players FieldPlacement;
	public float Angle;
	/// <summary>
	/// Set when a stick catches the puck; while true, stick contacts are ignored. It clears on
	/// leaving a stick trigger or on the next handled contact of another kind.
	/// </summary>
	public bool DontCollide;
	public bool inHand = false;
	private float raycastRadius = 1.05f;
	private float lockedXtime = 0f;
	private float lockedZtime = 0f;
	private float previousX = 0f;
	private float previousZ = 0f;

	void Awake()
	{
		get = this;
		inHand = false;
		Movement = Vector3.zero;
	}

	void Start () 
	{
	}

	void Update ()
	{
		// Outside play the velocity is dropped every frame, which is why Gameplay keeps its own
		// copy when pausing.
		if (Gameplay.get.State == State.Gameover | Gameplay.get.State == State.Pause | Gameplay.get.State == State.Countdown)
		{
			Movement = Vector3.zero;
			return;
		}

		RaycastHit hit;
		if (Physics.Raycast(gameObject.transform.position, Vector3.down, out hit))
		{
			if (hit.transform.CompareTag("FloorOne"))
			{
				FieldPlacement = Players.PlayerOne;
			}
			else if (hit.transform.CompareTag("FloorTwo"))
			{
				FieldPlacement = Players.PlayerTwo;
			}
		}

		
		// A coordinate that stays unchanged for more than 2 s (x) or 3 s (z) gets a random nudge
		// of up to 0.5 on that axis.
		if (previousX != rigidbody.position.x)
		{
			previousX = rigidbody.position.x;
			lockedXtime = 0f;
		}
		else
		{
			lockedXtime += Time.deltaTime;
		}
		if (lockedXtime > 2f)
		{
			lockedXtime = 0f;
			Movement.x += Random.Range(-0.5f, 0.5f);
		}


		if (previousZ != rigidbody.position.z)
		{
			previousZ = rigidbody.position.z;
			lockedZtime = 0f;
		}
		else
		{
			lockedZtime += Time.deltaTime;
		}
		if (lockedZtime > 3f)
		{
			lockedZtime = 0f;
			Movement.z += Random.Range(-0.5f, 0.5f);
		}
		// Each component is kept within ±2, which also caps the push that CircularRepel adds.
		Movement = new Vector3 (Mathf.Clamp(Movement.x, -2f, 2f), 0f, Mathf.Clamp(Movement.z, -2f, 2f));

		if(!inHand)
			rigidbody.position += Movement * Time.deltaTime * Speed;

		// Position is clamped only when a ray along Movement hits something: toward a gate z may
		// reach ±12, otherwise ±10.55, and x stays within ±5.15.
		if(Physics.Raycast(rigidbody.position, Movement, out hit))
		{
			if(hit.collider.transform.CompareTag("GateOne") || hit.collider.transform.CompareTag("GateTwo"))
				rigidbody.position = new Vector3(Mathf.Clamp(rigidbody.position.x, -5.15f, 5.15f), 0, Mathf.Clamp(rigidbody.position.z, -12f, 12f));
			else
				rigidbody.position = new Vector3(Mathf.Clamp(rigidbody.position.x, -5.15f, 5.15f), 0, Mathf.Clamp(rigidbody.position.z, -10.55f, 10.55f));

		}

		// Heading in degrees offset by 90, wrapped into -180..180, then compared with reflector
		// rotation in WhichSideOfReflector.
		Angle = Mathf.Atan2(Movement.z, Movement.x) * Mathf.Rad2Deg + 90;
		while (Angle > 180)
			Angle -= 360;
		while (Angle < -180)
			Angle += 360;

	}

	private void LateUpdate()
	{
		if (Physics.CheckSphere(rigidbody.position, raycastRadius))
		{
			Collider[] collidersFound = Physics.OverlapSphere (rigidbody.position, raycastRadius);
			foreach (var collider in collidersFound)
			{
				// Stick contacts return false while DontCollide is set, so only other handled
				// contacts clear it here.
				if (Collision(collider) && DontCollide)
				{
					DontCollide = false;
				}
			}
		}
	}

	private void OnTriggerExit (Collider collider)
	{
		// Tags are compared with the names of Objects.PlayerOne and Objects.PlayerTwo; leaving a
		// stick lets it strike the puck again.
		if (collider.gameObject.tag == Objects.PlayerOne.ToString() || collider.gameObject.tag == Objects.PlayerTwo.ToString())
		{
			DontCollide = false;
		}
	}
	void OnTriggerEnter(Collider collider)
	{
	}
	private bool Collision (Collider collider)
	{
		// A held puck ignores every contact, gates included.
		if(inHand)
			return false;
		if(collider.gameObject.CompareTag("PlayerOne") || collider.gameObject.CompareTag("PlayerTwo"))
		{
			if (DontCollide)
				return false;

			CircularRepel(collider);
			PlayCollisionSound();
			return true;
		}
		if(collider.gameObject.CompareTag("Block"))
		{
			CircularRepel(collider);
			PlayCollisionSound();
			return true;
		}
		if(collider.gameObject.CompareTag("WallLeft") || collider.gameObject.CompareTag("WallRight"))
		{
			// Turned away from the wall, so a puck still touching it next frame does not turn back.
			Movement.x = Mathf.Abs(Movement.x) * Mathf.Sign(rigidbody.position.x - collider.transform.position.x);
			PlayCollisionSound();
			return true;
		}
		if(collider.gameObject.CompareTag("WallFront") || collider.gameObject.CompareTag("WallBack"))
		{
			Movement.z = Mathf.Abs(Movement.z) * Mathf.Sign(rigidbody.position.z - collider.transform.position.z);
			PlayCollisionSound();
			return true;
		}
		if(collider.gameObject.CompareTag("OtherReflector"))
		{
			CircularRepel(collider);
			PlayCollisionSound();
			return true;
		}
		if(collider.gameObject.CompareTag("RotatingReflector"))
		{
			if(WhichSideOfReflector(collider))
			{
				CircularRepel(collider);
				PlayCollisionSound();
			}
			// Returns true on either side, so DontCollide may clear even when no repel happened.
			return true;
		}
		// GateOne scores for PlayerTwo, and GateTwo scores for PlayerOne.
		if (collider.gameObject.CompareTag("GateOne"))
		{
			Gameplay.get.Goal(Players.PlayerTwo);
			return true;
		}
		if (collider.gameObject.CompareTag("GateTwo"))
		{
			Gameplay.get.Goal(Players.PlayerOne);
			return true;
		}
		return false;
	}

	private void PlayCollisionSound()
	{
		if (Gameplay.get.State == State.Playtime)
			AudioManager.get.PlaySound("Collision");
	}

	/// <summary>
	/// Reverses Movement.z, then adds the offset from the collider's centre in the xz plane: with
	/// the puck at (1, 2), the centre at (0, 0) and Movement (0.5, 0, 1), Movement becomes (1.5, 0,
	/// 1). The collider needs a rigidbody for its position to be read.
	/// </summary>
	private void CircularRepel(Collider collider)
	{
		Vector2 point1 = new Vector2(rigidbody.transform.position.x, rigidbody.transform.position.z);
		Vector2 point2 = new Vector2(collider.rigidbody.position.x, collider.rigidbody.position.z);
		Vector2 res = point1 - point2;
		Movement.z = -Movement.z;
		Movement = Movement + new Vector3(res.x, 0f, res.y);

		if (collider.CompareTag("PlayerOne"))
		{
			// currentSpeed 0..5 maps to Speed 10..15: a currentSpeed of 2.5 gives 12.5, and
			// anything over 5 gives 15.
			float speed = Mathf.Clamp(Player.get.currentSpeed, 0f, 5f);
			speed = speed / 5f;
			speed = Mathf.Lerp(10f, 15f, speed);
			Speed = speed;
		}
	}

	/// <summary>
	/// Stops the puck at z 2 with a random x in -3..3, outside the z range the human stick is
	/// clamped to.
	/// </summary>
	public void PlaceNearEnemy()
	{
		Movement = Vector3.zero;
		DontCollide = false;
		rigidbody.position = new Vector3(Random.Range(-3f, 3f), 0, 2f);
	}

	/// <summary>
	/// Returns true when the heading differs from the reflector's rotation by 90° or more: a
	/// reflector at 350° and an Angle of 10 differ by 20, so there is no repel.
	/// </summary>
	private bool WhichSideOfReflector(Collider collider)
	{
		float reflectorAngle = collider.transform.localEulerAngles.y;
		// The gap is taken across 0/360, since Angle lies in -180..180 and the rotation in 0..360.
		if (Mathf.Abs(Mathf.DeltaAngle(reflectorAngle, Angle)) < 90f)
		{
			return false;
		}
		return true;
	}
}
