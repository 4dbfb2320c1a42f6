using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PlayerTest : CachedComponent {
	/// <summary>
	///   <para>Singleton</para>
	/// </summary>
	public static PlayerTest @get;
	public GameObject PrefabStickHit;
	public float speed = 0;
	public Vector3 target;
	float minReflectorDistance = 7f;
	public Vector3 velocity;
	public float magnitude;
	Vector3 lastPositiveVelocity = Vector3.zero;
	bool move = true;
	public bool IsInCollision = false;
	public List<GameObject> reflectors;
	GameObject nearestReflector;
	List<GameObject> corners = new List<GameObject>();

	float puckCatchTime = 0f;
	bool tryCatch;
	bool pressed, released;
	RaycastHit hit;
	Collision lastCollision;
	
	Rigidbody puckRigidbody;
	
	Vector2 clampX = new Vector2(-20.2f, 20.2f);
	Vector2 clampZ = new Vector2(-43.5f, -3.7f);
	
	int ProperlyMoveRigidbodyMask;
	int layerStick;

	void Awake()
	{
		@get = this;
		reflectors = GameObject.FindGameObjectsWithTag("OtherReflector").ToList();
		reflectors.AddRange(GameObject.FindGameObjectsWithTag("RotatingReflector"));
		layerStick = LayerMask.NameToLayer("Stick");
	}
	// Use this for initialization
	void Start ()
	{
		corners = GameObject.FindGameObjectsWithTag("Corner").ToList();
		target = cachedTransform.position; // Start the object off at the positon that it has been assigned
		puckRigidbody = PuckTest.@get.rigidbody;
		ProperlyMoveRigidbodyMask = ~(1 << LayerMask.NameToLayer("Puck")) & ~(1 << LayerMask.NameToLayer("Wall")) & ~(1 << LayerMask.NameToLayer("Stick")) & ~(1 << LayerMask.NameToLayer("DontCollideWithPuck"));
	}

	// Update is called once per frame
	void Update () {
		// A press or release is kept for the next physics step, since a frame may run none.
		pressed |= Input.GetMouseButtonDown(0);
		released |= Input.GetMouseButtonUp(0);
	}

	void FixedUpdate() {
		// Velocity is cleared every physics step, so motion only comes from the forces added below
		// in this step.
		cachedRigidbody.velocity = Vector3.zero;
		if(GameplayTest.@get.State == State.Countdown || GameplayTest.@get.State == State.Gameover || GameplayTest.@get.State == State.Pause){
			pressed = released = false;
			return;
		}

		if (Input.GetMouseButton(0) ||
			pressed){
			ProperlyMoveRigidbody();
		}

		if(pressed) {
			TryCatchPuck();
		}
		
		if(PuckTest.@get.IsCatched) {
			// A caught puck is pinned to the paddle every step, so it moves with it.
			puckRigidbody.position = cachedRigidbody.position;
			puckCatchTime += Time.fixedDeltaTime;
		}
		
		// Holding the puck for more than 5 seconds of physics time gives a penalty and resets the
		// timer.
		if(puckCatchTime > 5) {
			PuckTest.@get.Penalty();
			puckCatchTime = 0f;
			if(GameplayTest.@get.OnPenalty != null)
				GameplayTest.@get.OnPenalty();
		}
		if (released) {
			     tryCatch = false;
			LaunchPuck();
		}
		pressed = released = false;
		Vector3 directionAndDistance = target - cachedRigidbody.position;
		Vector3 direction = directionAndDistance.normalized;
		float distance = directionAndDistance.magnitude;
		// The step is scaled by distance, so it shrinks to nothing as the paddle reaches the
		// target; the rescale below then sets its length to stepLength.
		Vector3 v = (direction * Time.fixedDeltaTime * distance);
		float r = Vector3.Distance(cachedRigidbody.position, target);
		
		magnitude = r;
		
		if(r > 0.1f){
			// The distance is capped at 8 and multiplied by 40, so the force grows until the
			// target is 8 units away (8 * 40 = 320).
			r = Mathf.Clamp(r, 0, 8f) * 40f;
			cachedRigidbody.drag = 0f;
			float stepLength = Mathf.Clamp(r, 0, 550f);
			if(IsInCollision){
				// When pressed against a reflector or the puck, the paddle is pushed away from the
				// nearest reflector.
				if(lastCollision != null && (lastCollision.collider.transform.CompareTag("OtherReflector") || 
				                           lastCollision.collider.transform.CompareTag("RotatingReflector") || 
				                           lastCollision.collider.transform.CompareTag("Puck"))){
					FindNearestReflector();
					cachedRigidbody.AddRelativeForce((cachedRigidbody.position - nearestReflector.transform.position).normalized * 100f, ForceMode.Acceleration);
				}
				FindNearestReflector();
				stepLength = Mathf.Clamp(r, 0, 10f);
			}
		
			// Rescales the step to stepLength: up to 550 when free, only up to 10 while
			// touching a reflector or the puck. If the paddle sits exactly on the target, v is
			// zero and this divides by zero, but that branch only runs when r > 0.1.
			v *= stepLength / v.magnitude;
			cachedRigidbody.AddRelativeForce(v, ForceMode.Acceleration);
			
			if(v.magnitude > 0)
				lastPositiveVelocity = v;
		}else{
			// A huge drag stops the paddle dead within 0.1 of the target, so it does not jitter
			// around the target point.
			cachedRigidbody.drag = 99999f;
		}
		velocity = v;
		
		Debug.DrawRay(cachedRigidbody.position, -cachedRigidbody.position.normalized * 7f, Color.cyan);
	}
	
	void ProperlyMoveRigidbody ()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast (ray, out hit, Mathf.Infinity, ProperlyMoveRigidbodyMask) && (hit.collider.CompareTag("FloorOne") || hit.collider.CompareTag("FloorTwo"))) {
			target = hit.point;
			
			target.y = 0;
			// Keeps the target within the player's half: x in [-20.2, 20.2], z in [-43.5, -3.7].
			target = new Vector3(Mathf.Clamp(target.x, clampX.x, clampX.y), 0, Mathf.Clamp(target.z, clampZ.x, clampZ.y));
		}
	}
	
	void TryCatchPuck ()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Ignores layers 8 and 9; the puck must be within 6 units of the point the pointer hits,
		// and on PlayerOne's side.
		int mask = ~((1 << 8) | (1 << 9));
		if (Physics.Raycast (ray, out hit, Mathf.Infinity, mask) && Vector3.Distance(hit.point, puckRigidbody.position) < 6f && PuckTest.@get.FieldPlacement == Players.PlayerOne) {
			tryCatch = true;
		}
	}

	void LaunchPuck ()
	{
		if(PuckTest.@get.IsCatched) {
			puckCatchTime = 0f;
			PuckTest.@get.IsCatched = false;
			Vector3 finalV = lastPositiveVelocity;
			// Picks random directions until none hits anything within 9.5 units. If no direction
			// is clear, the last of 100 tries is taken.
			int tries = 0;
			while(tries++ < 100 && Physics.Raycast(cachedRigidbody.position, finalV.normalized, 9.5f)){
				finalV = GetRandomVelocity();
			}
			// velocity.normalized.magnitude is 1, or 0 when velocity is zero, so the launch is
			// either finalV or a standstill.
			puckRigidbody.velocity = finalV * velocity.normalized.magnitude;
			target = cachedRigidbody.position;
		}
	}
	
	Vector3 GetRandomVelocity ()
	{
		float randomX = Random.Range(0f, 10f);
		float randomZ = Random.Range(0f, 10f);
		float minConstRandom = 15f;
		float maxConstRandom = 25f;
		
		// Each axis gets a size between 15 and 25 with a random sign, so the launch is always
		// diagonal and never slow.
		Vector3 finalV = new Vector3(randomX > 5f ? Random.Range(-maxConstRandom, -minConstRandom) : Random.Range(minConstRandom, maxConstRandom), 0, randomZ > 5f ? Random.Range(-maxConstRandom, -minConstRandom) : Random.Range(minConstRandom, maxConstRandom));
		return finalV;
	}

	void FindNearestReflector ()
	{
		// Assumes reflectors is not empty. Items on the Stick layer are skipped, unless all are.
		nearestReflector = reflectors.FirstOrDefault(r => r.layer != layerStick) ?? reflectors[0];
		for(int i = 0; i < reflectors.Count; i++){
			if(Vector3.Distance(nearestReflector.transform.position, cachedRigidbody.position) > Vector3.Distance(reflectors[i].transform.position, cachedRigidbody.position) && reflectors[i].layer != layerStick){
				nearestReflector = reflectors[i];
			}
		}
	}
	void OnCollisionEnter(Collision collision){
		if(collision.collider.transform.CompareTag("Puck") && tryCatch){
			tryCatch = false;
			PuckTest.@get.IsCatched = true;
		}
		
		// At most 3 hit effects are spawned at once.
		if(PrefabStickHit.CountSpawned() < 3)
			PrefabStickHit.Spawn().transform.position = collision.contacts[0].point;
	}

	void OnCollisionStay(Collision collision){
		if(!IsWall(collision.collider.tag)){
			IsInCollision = true;
			lastCollision = collision;
		}
	}

	void OnCollisionExit (Collision collision)
	{
		// Restarting the coroutine delays clearing IsInCollision, so a brief contact gap does not
		// end the collision state.
		StopCoroutine("NotInCollision");
		StartCoroutine("NotInCollision");
		lastCollision = null;
	}

	void OnGUI ()
	{
	}

	IEnumerator NotInCollision ()
	{
		yield return new WaitForSeconds(0.005f);
		IsInCollision = false;
	}
	
	bool IsWall (string tagg)
	{
		if(tagg == "WallLeft" || tagg == "WallRight" || tagg == "WallBack" || tagg == "WallFront"){
			return true;
		}
		return false;
	}
}
