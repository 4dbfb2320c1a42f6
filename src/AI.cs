/*
 * Drives the computer-controlled paddle through a state machine. Each physics step FixedUpdate
 * casts a ray from the paddle toward the puck. Outside pause, countdown and game over, it then
 * runs the handler for the current state, which moves the paddle with transform.Translate and may
 * switch state. Difficulty sets both the speed and the resting point used while defending. Goal
 * and penalty events send the paddle back to FirstHit, and Update clamps it to x -3.5..3.5 and z
 * 1..10.
 */
using UnityEngine;

public class AI : MonoBehaviour 
{	
	public enum AIState
	{
		Defending,
		DefendGoal,
		Chasing,
		Atacking,
		FirstHit
	}

	public enum AISpeed
	{
		Easy,
		Normal,
		Hard,
		Hell,
		Hardcore,
		Inferno
	}
	
	private GameObject puck;
	private Vector3 goal;
	private Vector3 currentPosition;
	private Vector3 targetPosition;
	private Vector3 easyDifficultyPosition;
	private Vector3 hardDifficultyPosition;
	private Vector3 targetDifficultyPosition;

	private RaycastHit hit;
	private Ray ray;

	private float speed;
	private float distanceToAtack;
	private float raycastRadius = 1.5f;
	/// <summary>
	/// Seconds the puck has stayed on PlayerTwo's side. Defending and DefendingGoal share it, reset
	/// it when the puck leaves that side, and force Chasing once it passes 1.5.
	/// </summary>
	private float timer;
	/// <summary>
	/// Re-rolled in -1..1 on each switch into Defending and added to the z of the defending target,
	/// so the resting depth varies.
	/// </summary>
	private float randomDepthOffset;
	AIState state;
	
	private string tagBlockers;

	void Awake()
	{				
		puck = Puck.@get.gameObject;	
		
		state = AIState.FirstHit;
		goal = new Vector3(0.0f, 0.0f, 9.0f);
		targetDifficultyPosition = new Vector3(0.0f, 0.0f, 0.0f);
		
		// This is read before ChangeDifficulty runs, but both use AppSettings.Difficulty, so
		// Normal gives 6 / 2 = 3 units as the range at which Chasing turns to Atacking.
		distanceToAtack = GetSpeed() / 2.0f; 
		
		tagBlockers = "RotatingReflector";
		
		ChangeDifficulty(AppSettings.Difficulty);

		Gameplay.@get.OnGoal += OnRestart;
		Gameplay.@get.OnPenalty += OnRestart;
	}
	
	void Update()
	{ 
		// The clamp runs every frame with y pinned to 0, because the state handlers move the
		// transform with no bounds of their own.
		rigidbody.position = new Vector3(Mathf.Clamp(rigidbody.position.x, -3.5f, 3.5f),
		                                               0.0f,
		                                               Mathf.Clamp(rigidbody.position.z, 1.0f, 10.0f));

		// These are the same three states that FixedUpdate skips; here the paddle is also stopped
		// so physics does not carry it while play is frozen.
		if(Gameplay.@get.State == State.Gameover || Gameplay.@get.State == State.Pause || Gameplay.@get.State == State.Countdown)
		{
			targetPosition = rigidbody.position;
			rigidbody.velocity = Vector3.zero;
		}
	}
	
	void FixedUpdate()
	{
		currentPosition = transform.position;
		// Built every step before the state switch. Defending, DefendingGoal and Chasing cast it
		// up to 3 units to spot a blocker between the paddle and the puck.
		ray = new Ray(transform.position, puck.transform.position - transform.position);		
		if(Gameplay.@get.State != State.Gameover && Gameplay.@get.State != State.Pause && Gameplay.@get.State != State.Countdown)
		switch(state)
		{
			case AIState.Defending:
				Defending();
			break;
		
			case AIState.Chasing:
				Chasing();
			break;
			
			case AIState.Atacking:
				Atacking();
			break;
		
			case AIState.FirstHit:
				FirstHit();
			break;
			
			case AIState.DefendGoal:
				DefendingGoal();
			break;
		}
	}
	
	private void Defending()
	{
		if(Physics.Raycast(ray, out hit, 3.0f))
		{
			if(Puck.@get.FieldPlacement == Players.PlayerTwo && Puck.@get.Movement.z < 0 && hit.transform.tag == tagBlockers)
			{
				state = AIState.DefendGoal;
				return;
			}
		}
		
		// Proportional step: the offset to the difficulty point, plus the x gap to the puck and
		// the random depth, scaled by half speed, so the paddle slows as it nears. At Normal, a
		// gap of length 2 moves 2 * 3 * deltaTime.
		targetPosition = targetDifficultyPosition - currentPosition;
		targetPosition += new Vector3(puck.rigidbody.position.x - rigidbody.transform.position.x, 0, randomDepthOffset);
		transform.Translate(targetPosition * speed / 2.0f * Time.deltaTime);
		
		// With the puck on PlayerTwo's side and moving toward +z, where the goal point lies, the
		// paddle goes after it.
		if(Puck.@get.Movement.z > 0 && Puck.@get.FieldPlacement == Players.PlayerTwo)
		{
			state = AIState.Chasing;
		}

		if(Puck.@get.FieldPlacement == Players.PlayerTwo)
		{
			timer += Time.deltaTime;
		}
		else
		{
			timer = 0.0f;
		}
		
		// After 1.5 s on this side a chase is forced, so the paddle does not wait indefinitely
		// beside a slow puck.
		if(timer > 1.5f)
		{
			state = AIState.Chasing;
			timer = 0.0f;
		}
	}
	
	private void DefendingGoal()
	{
		// Same proportional step as Defending, but toward the fixed goal point (0, 0, 9).
		targetPosition = goal - currentPosition;
		transform.Translate(targetPosition * speed / 2.0f * Time.deltaTime);
		
		// The paddle leaves only when the puck moves toward +z at lower z than the paddle, on
		// PlayerTwo's side, and the ray hits something other than a blocker within 3 units.
		if(Puck.@get.Movement.z > 0 && puck.transform.position.z < transform.position.z &&
			Puck.@get.FieldPlacement == Players.PlayerTwo && Physics.Raycast(ray, out hit, 3.0f))
		{
			if(hit.transform.tag != tagBlockers)
			{
				state = AIState.Chasing;
			}
		}
		else if(Puck.@get.FieldPlacement == Players.PlayerOne && Puck.@get.Movement.z < 0 || Puck.@get.FieldPlacement == Players.PlayerOne)
		{
			// This branch is reached whenever the puck is on PlayerOne's side and the chase test
			// failed; it rolls a fresh depth offset on the way back to Defending.
			randomDepthOffset = Random.Range(-1.0f, 1.0f);
			state = AIState.Defending;
		}
		
		if(Puck.@get.FieldPlacement == Players.PlayerTwo)
		{
			timer += Time.deltaTime;
		}
		else
		{
			timer = 0.0f;
		}
		
		if(timer > 1.5f)
		{
			state = AIState.Chasing;
			timer = 0.0f;
		}
	}
	
	private void Chasing()
	{
		// A blocker within 3 units toward the puck sends the paddle back to guard the goal and
		// skips this step's move.
		if(Physics.Raycast(ray, out hit, 3.0f))
		if(hit.transform.tag == tagBlockers)
		{
			state = AIState.DefendGoal;
			return;
		}
		
		// X closes the gap to the puck while z draws a new value in -2..-1 each step, so the
		// paddle also advances toward lower z at full speed.
		targetPosition = new Vector3(puck.transform.position.x - transform.position.x, 0, Random.Range(-2.0f, -1.0f));
		transform.Translate(targetPosition * speed * Time.deltaTime);
		
		// The checks below run after this one, so a later match overrides it: DefendGoal wins over
		// Defending, which wins over Atacking.
		if(Mathf.Abs(Vector3.Distance(puck.transform.position, transform.position)) < distanceToAtack)
		{
			state = AIState.Atacking;
		}
		
		if(Puck.@get.Movement.z < 0)
		{
			randomDepthOffset = Random.Range(-1.0f, 1.0f);
			state = AIState.Defending;
		}
		
		if(puck.transform.position.z > transform.position.z)
		{
			state = AIState.DefendGoal;
		}		
	}
	
	private void Atacking()
	{
		// After normalizing, the step is speed * deltaTime whatever the distance, for example 6
		// units per second at Normal.
		targetPosition = (puck.transform.position - transform.position) * 2;
		targetPosition.Normalize();
		transform.Translate(targetPosition * speed * Time.deltaTime);
		
		if(Puck.@get.Movement.z < 0)
		{
			randomDepthOffset = Random.Range(-1.0f, 1.0f);
			state = AIState.Defending;
		}

		// A puck at higher z than the paddle is behind it, so guarding the goal overrides the
		// Defending set just above.
		if(puck.transform.position.z > transform.position.z)
		{
			state = AIState.DefendGoal;
		}
	}
	
	private void FirstHit()
	{
		targetPosition = (puck.transform.position - transform.position);
		targetPosition.Normalize();
		transform.Translate(targetPosition * speed * Time.deltaTime);
		
		// The direct rush ends once the puck has any z motion.
		if(Puck.@get.Movement.z != 0)
		{
			randomDepthOffset = Random.Range(-1.0f, 1.0f);
			state = AIState.Defending;
		}
	}
	 
	/// <summary>
	/// Subscribed in Awake to goal and penalty events, so each restart begins with a rush at the
	/// puck.
	/// </summary>
	private void OnRestart()
	{
		state = AIState.FirstHit;
	}
	 
	public void ChangeDifficulty(Difficulties difficulty)
	{ 
		AppSettings.Difficulty = difficulty;
		Debug.Log(difficulty);

		speed = GetSpeed();

		// Here z equals speed, so the resting depth grows with difficulty: Easy rests at z 4 and
		// Hard at 8, while the three higher levels rest at z 9 beside the goal point. X is the
		// paddle's x when this runs.
		easyDifficultyPosition = new Vector3(transform.position.x, 0, speed);
		hardDifficultyPosition = new Vector3(transform.position.x, 0, 9);

		if(difficulty == Difficulties.Easy || 
			difficulty == Difficulties.Normal || 
			difficulty == Difficulties.Hard)
		{			
			targetDifficultyPosition = easyDifficultyPosition;
		}
		else if(difficulty == Difficulties.Hardcore || 
				difficulty == Difficulties.Hell || 
				difficulty == Difficulties.Inferno)
		{
			targetDifficultyPosition =  hardDifficultyPosition;
		}
	}
	
	void OnGUI()
	{
	}

	public float GetSpeed()
	{
		// Difficulty values not listed fall through to 7.
		switch(AppSettings.Difficulty)
		{
			case Difficulties.Easy:
			return 4.0f;
			case Difficulties.Normal:
			return 6.0f;
			case Difficulties.Hard:
			return 8.0f;
			case Difficulties.Hell:
			return 9.0f;
			case Difficulties.Hardcore:
			return 10.0f;
			case Difficulties.Inferno:
			return 11.0f;
			default:
			return 7.0f;
		}
	}
}
