/*
 * Controls the puck's physics and game events. Each frame a downward raycast records which floor
 * half it is on. During play, it respawns after 15 seconds on one half or, outside the "Menu"
 * scene, after 15 seconds nearly still. FixedUpdate damps its speed, and LateUpdate caps it at
 * 260. Collisions report goals to GameplayMenu or GameplayTest depending on the scene, play
 * rate-limited sounds, spawn pooled hit effects and track wall contact. Catching hides the puck
 * and turns its collider into a trigger; a release restores it only when OnTriggerExit next fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PuckTest : CachedComponent
{
    public static PuckTest get;

    public PuckHitPool PrefabPuckHit;
    public PuckSpawnPool PrefabPuckSpawn;

    public SoundInPool sound;
    public bool MinimumVelocityEnabled;

    /// <summary>
    /// Refreshed every FixedUpdate, so inside OnCollisionEnter it still holds the speed from before
    /// the collision and serves as the rebound cap.
    /// </summary>
    public float Magnitude;
    public float Angle;
    public float TimeNotMoving;
    public float TimeOnHalfField;

    public bool EnableColliderOnTriggerExit;

    /// <summary>
    /// Changing sides zeroes TimeOnHalfField, so the 15-second reset only fires while the puck
    /// stays on one half.
    /// </summary>
    Players fieldPlacement;
    public Players FieldPlacement {
        get { return fieldPlacement; }
        set {
            if (value != fieldPlacement) {
                fieldPlacement = value;
                TimeOnHalfField = 0.0f;
            }
        }
    }

    bool isCatched;
    public bool contact;
    public bool Contact
    {
        get
        {
            return contact;
        }
        set
        {
            if (contact != value)
            {
                contact = value;
            }
        }
    }

    /// <summary>
    /// Repeated assignments of the same value do nothing. Releasing only sets
    /// EnableColliderOnTriggerExit, so the puck stays hidden and passable until it leaves a
    /// trigger.
    /// </summary>
    public bool IsCatched
    {
        get { return isCatched; }
        set
        {
            if (isCatched != value)
            {
                if (value)
                {
                    meshCollider.isTrigger = true;
                    puckRendererObject.SetActive(false);
                    rigidbody.velocity = Vector3.zero;
                    isCatched = true;

                } else
                {
                    EnableColliderOnTriggerExit = true;
                    isCatched = false;
                }
            }
        }
    }

    MeshCollider meshCollider;
    GameObject puckRendererObject;

    /// <summary>
    /// Tried in order, and the first free entry wins. SpawnOnPlayerSide negates z, turning (5.5, 0,
    /// 9.5) into (5.5, 0, -9.5), so the two corner points are used only when every earlier point is
    /// blocked.
    /// </summary>
    List<Vector3> spawnPositions = new List<Vector3>()
    {
        new Vector3(0.0f, 0.0f, 11.0f),
        new Vector3(-5.5f, 0.0f, 9.5f),
        new Vector3(-9.5f, 0.0f, 5.5f),
        new Vector3(5.5f, 0.0f, 9.5f),
        new Vector3(9.5f, 0.0f, 5.5f),
		
		new Vector3(13.0f, 0.0f, 13.0f),
		new Vector3(-13.0f, 0.0f, 13.0f)
    };
    List<GameObject> walls = new List<GameObject>();

    float minDistanceToWall = 9.0f;

    float minMagnitude = 5.0f;

	string levelName;

	void Awake()
	{
		get = this;

		IsCatched = false;

		// The visible mesh is the child named "shaiba"; IsCatched, OnTriggerExit and Penalty
		// toggle it.
		puckRendererObject = transform.FindChild("shaiba").gameObject;
		meshCollider = GetComponent<MeshCollider>();

		levelName = Application.loadedLevelName;
		// Reflectors are gathered once here, so reflectors created later are not checked by
		// IsPositionAvailable.
		reflectors = GameObject.FindGameObjectsWithTag("OtherReflector").ToList();
		reflectors.AddRange(GameObject.FindGameObjectsWithTag("RotatingReflector"));
		soundInterval = Random.Range(0.05f, 0.15f);
	}

	void Start()
	{
	}

	void Update()
	{
		timePassedFromLastSound += Time.deltaTime;

		RaycastHit hit;
		// If the ray hits no tagged floor, FieldPlacement keeps its previous value.
		if (Physics.Raycast(cachedTransform.position, Vector3.down, out hit))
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

		// Example: velocity straight along +z gives atan2 = 90, plus 90 = 180; then (360 % 360) -
		// 180 = -180.
		Angle = Mathf.Atan2(cachedRigidbody.velocity.z, cachedRigidbody.velocity.x) * Mathf.Rad2Deg + 90.0f;
		Angle = (Angle + 180.0f) % 360.0f - 180.0f; // clamping from -180 to 180

		if (IsPlaytime())
		{
			TimeOnHalfField += Time.deltaTime;
			// Unlike the stillness reset below, this reset also runs in the Menu scene.
			if (TimeOnHalfField > 15.0f)
			{
				TimeOnHalfField = 0.0f;
				ResetPuckNative();
			}

			if (cachedRigidbody.velocity.magnitude < 0.1f)
			{
				TimeNotMoving += Time.deltaTime;
			}
			else
			{
				TimeNotMoving = 0.0f;
			}

			if (TimeNotMoving > 15.0f)
			{
				TimeNotMoving = 0.0f;
				if (levelName != "Menu")
				{
					ResetPuckNative();
				}
			}
		}
	}

	/// <summary>
	/// A puck on PlayerOne's floor respawns at positive z, and one on PlayerTwo's floor at negated
	/// z. Any other FieldPlacement leaves it in place.
	/// </summary>
	void ResetPuckNative()
	{
		if (FieldPlacement == Players.PlayerOne)
		{
			SpawnOnAISide();
		}
		else if (FieldPlacement == Players.PlayerTwo)
		{
			SpawnOnPlayerSide();
		}
	}

	void FixedUpdate()
	{
		Magnitude = cachedRigidbody.velocity.magnitude;

		// Slower pucks lose 0.0005 of their velocity per physics step, and those between 10 and
		// 100 lose 0.0003. For example, a speed of 50 becomes 49.985.
		if (cachedRigidbody.velocity.magnitude.IsInRange(0.0f, 10.0f))
		{
			PermanentSlowDown(0.0005f);
		}
		else if (cachedRigidbody.velocity.magnitude.IsInRange(10.0f, 100.0f))
		{
			PermanentSlowDown(0.0003f);
		}
	}

	void LateUpdate()
	{
		SetMaxVelocity();
	}

	bool IsPlaytime()
	{
		// In the Menu scene the state comes from GameplayMenu; otherwise it comes from
		// GameplayTest.
		State state = State.Pause;

		if (levelName == "Menu")
		{
			state = GameplayMenu.get.State;
		}
		else
		{
			state = GameplayTest.get.State;
		}

		return state == State.Playtime;
   	}

    void PermanentSlowDown(float delta)
    {
        Vector3 deltaVelocity;
        cachedRigidbody.velocity = deltaVelocity = cachedRigidbody.velocity + (-cachedRigidbody.velocity * delta);
        var deltaVelocityMagnitude = deltaVelocity.magnitude;
        if (deltaVelocityMagnitude < cachedRigidbody.velocity.magnitude)
        {
            cachedRigidbody.velocity = deltaVelocity;
        }
    }

    void SetMinVelocity()
    {
		// Scales the velocity up to at least 30 in the Menu scene or 20 elsewhere, keeping its
		// direction.
		float minVelocity = (Application.loadedLevelName == "Menu") ? 30.0f : 20.0f;
        float velocityMagnitude = cachedRigidbody.velocity.magnitude;
        if (velocityMagnitude < minVelocity)
        {
			cachedRigidbody.velocity *= minVelocity / velocityMagnitude;
        }
    }

    void SetMaxVelocity()
    {
        float maxVelocity = 260.0f;
        float velocityMagnitude = cachedRigidbody.velocity.magnitude;
        // Example: a speed of 300 is multiplied by 260/300, giving 260 with the direction
        // unchanged.
        if (velocityMagnitude > maxVelocity)
        {
            cachedRigidbody.velocity *= maxVelocity / velocityMagnitude;
        }
    }

	void OnGUI()
	{
	}

	void OnCollisionEnter(Collision collision)
    {
        var collider = collision.collider;
        // A stick moving faster than 100 adds force along PlayerTest's velocity times 150.
        // AddRelativeForce reads that vector in the puck's local axes.
        if (collider.transform.name == "StickOne")
        {
            if (PlayerTest.get.velocity.magnitude > 100.0f)
           {
                cachedRigidbody.AddRelativeForce(PlayerTest.get.velocity * 150.0f, ForceMode.Force);
           }
        }
        else if (IsObstacle(collision))
        {
            // Example: 40 before the hit and 50 after gives 40 and then 34. A rebound that did not
            // gain speed is left unchanged.
            if (cachedRigidbody.velocity.magnitude > Magnitude)
            {
                cachedRigidbody.velocity *= Magnitude / cachedRigidbody.velocity.magnitude;
                cachedRigidbody.velocity *= 0.85f;
            }
        }

		// GateOne scores for PlayerTwo and GateTwo for PlayerOne. The Menu branch plays no
		// collision sound.
		if (levelName == "Menu")
		{
			switch (collider.tag)
			{
				case "GateOne":
					GameplayMenu.get.Goal(Players.PlayerTwo);
					break;
				case "GateTwo":
					GameplayMenu.get.Goal(Players.PlayerOne);
					break;
			}

			if (IsObstacle(collision))
			{
				Contact = true;
			}
		}
		else
		{
			switch (collider.tag)
			{
				case "GateOne":
					GameplayTest.get.Goal(Players.PlayerTwo);
					break;
				case "GateTwo":
					GameplayTest.get.Goal(Players.PlayerOne);
					break;
			}

			// A new random interval is drawn after each sound, so the sounds are spaced 0.05–0.15
			// seconds apart.
			if (IsPlaySound(collision) && timePassedFromLastSound > soundInterval)
			{
				soundInterval = Random.Range(0.05f, 0.15f);
				timePassedFromLastSound = 0;
				AudioManager.get.PlaySound("Collision");
			}

			if (IsObstacle(collision))
			{
				Contact = true;
			}
		}
        
        // Limited to 3 spawned effects, and only for contact points within 4 units of the puck's
        // centre.
        if (IsPlaySound(collision) && PrefabPuckHit.CountSpawned() < 3)
        {
			Vector3 hitPosition = collision.contacts[0].point;
            if (Vector3.Distance(hitPosition, cachedRigidbody.position) < 4.0f)
			{
				PrefabPuckHit.Spawn().transform.position = hitPosition;
			}
        }

        // A hit from either player enables MinimumVelocityEnabled; Spawn clears it again.
        switch (collider.tag)
        {
            case "PlayerOne":
                MinimumVelocityEnabled = true;
                break;
            case "PlayerTwo":
                MinimumVelocityEnabled = true;
                break;

        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (IsObstacle(collision))
        {
            Contact = false;
        }
    }

    /// <summary>
    /// Only a release through IsCatched sets the flag, so ordinary trigger exits change nothing.
    /// </summary>
    void OnTriggerExit()
    {
        if (EnableColliderOnTriggerExit)
        {
            meshCollider.isTrigger = false;
            puckRendererObject.SetActive(true);
            EnableColliderOnTriggerExit = false;
        }
    }

    /// <summary>
    /// If every position is blocked, the puck is not moved.
    /// </summary>
    public void SpawnOnAISide()
    {
        foreach (var position in spawnPositions)
        {
            if (IsPositionAvailable(position))
            {
                 Spawn(position);
                break;
            }
        }
    }

    public void SpawnOnPlayerSide()
    {
        foreach (var p in spawnPositions)
        {
            var position = p;

            position.z = -position.z;

            if (IsPositionAvailable(position))
            {
                Spawn(position);
                break;
            }
        }
    }

    /// <summary>
    /// Stops the puck, moves it, and places a pooled spawn effect at the same x and z with y set to
    /// -0.9.
    /// </summary>
    void Spawn(Vector3 position)
    {
		MinimumVelocityEnabled = false;
        cachedRigidbody.velocity = Vector3.zero;
        cachedRigidbody.position = position;
        GameObject spawn = PrefabPuckSpawn.Spawn().gameObject;
        position.y = -0.9f;
        spawn.transform.position = position;
    }

    /// <summary>
    /// The Menu scene skips the checks against PlayerTest and AITest. Reflectors within 6 units
    /// block a position in every scene.
    /// </summary>
    bool IsPositionAvailable(Vector3 position)
    {
        float distanceLimit = 6.0f;
        bool isAvailable = true;

        if (levelName == "Menu")
        {

        }
        else if (Vector3.Distance(position, PlayerTest.get.rigidbody.position) < distanceLimit)
        {
            isAvailable = false;
        }
        else if (Vector3.Distance(position, AITest.get.rigidbody.position) < distanceLimit)
        {
            isAvailable = false;
        }

        for (int i = 0; i < reflectors.Count; i++)
        {
            if (Vector3.Distance(position, reflectors[i].transform.position) < distanceLimit)
            {
                isAvailable = false;
                break;
            }
        }

        return isAvailable;
    }

    /// <summary>
    /// Sets the fields directly rather than through IsCatched, so the collider and mesh return at
    /// once instead of waiting for OnTriggerExit. OnPenalty is invoked only outside the Menu scene.
    /// </summary>
    public void Penalty()
    {
        meshCollider.isTrigger = false;
        puckRendererObject.SetActive(true);
        cachedRigidbody.velocity = Vector3.zero;
        isCatched = false;
        get.SpawnOnAISide();

		if (levelName != "Menu")
		{
		GameplayTest.get.OnPenalty.Invoke();
		}
	}

	/// <summary>
	/// Obstacles are the four wall tags plus OtherReflector; IsPlaySound adds player paddles and
	/// rotating reflectors.
	/// </summary>
	bool IsObstacle(Collision collision)
	{
		if (collision.collider.CompareTag("WallBack")
				|| collision.collider.CompareTag("WallFront")
				|| collision.collider.CompareTag("WallLeft")
				|| collision.collider.CompareTag("WallRight")
		    || collision.collider.CompareTag("OtherReflector"))
		{
			return true;
		}

		return false;
	}

	bool IsPlaySound(Collision collision)
	{
		if (IsObstacle(collision))
		{
			return true;
		}

		if (collision.collider.CompareTag("PlayerOne")
				|| collision.collider.CompareTag("PlayerTwo")
				|| collision.collider.CompareTag("RotatingReflector")
					|| collision.collider.CompareTag("OtherReflector"))
		{
			return true;
		}

		return false;
	}

	bool IsWallNear()
	{
		for (int i = 0; i < walls.Count; i++)
		{
			if (Vector3.Distance(cachedRigidbody.position, walls[i].transform.position) < minDistanceToWall)
			{
				return true;
			}
		}

		return false;
	}

	List<GameObject> reflectors;

	/// <summary>
	/// Grows each Update and resets to zero when a collision sound plays.
	/// </summary>
	float timePassedFromLastSound;
	float soundInterval;
}
