/*
 * Drives the computer paddle on the +z half of the table through a state machine whose pace is set
 * by the chosen difficulty. In Start, the difficulty sets speed and the defensive spot, and speed
 * in turn sets the attack range; OnRestart is hooked to both goal and penalty events. Each physics
 * step runs the current state's handler, which sets velocity and may switch state. Before the
 * opening hit, the score parity picks which side of the puck to approach from. Collision callbacks
 * nudge the paddle out of jams and push the puck, and several states share one timer and the
 * corner and behind-the-puck flags.
 */
using System;
using UnityEngine;

public class AITest : CachedComponent {
   /// <summary>
   /// Static handle set in Awake; the last instance to wake wins.
   /// </summary>
   public static AITest get;

   public RedStickHitPool PrefabStickHit;

   private GameObject puck;
   private Rigidbody puckRigidbody;
   private Vector3 currentPosition;
   private Vector3 targetPosition;
   private Vector3 easyDifficultyPosition;
   private Vector3 hardDifficultyPosition;
   private Vector3 targetDifficultyPosition;
   private Vector3 goal;
   private RaycastHit hit;
   private Ray ray;

   float speed;
   float currentSpeed;
   float distanceToAtack;
   float timer;
   float randomDepthOffset;
   float raycastRadius = 1.5f;
   bool ignorePuckBehind;
   bool puckInCorner;
   bool puckWasInCorner;
   bool isLeftFirstHit;

   string tagBlockers;

   public enum AIState {
      Defending, DefendGoal, Chasing, Atacking,
      FirstHit, PreparingFirstHit
   }
   public AIState state;

   public enum AISpeed {
      Easy, Normal, Hard, Hell,
      Hardcore, Inferno
   }

   void Awake() {
      get = this;
   }
   void Start() {
      // Start reads PuckTest.get and GameplayTest.get, so both must be assigned before this runs.
      puck = PuckTest.get.gameObject;
      state = AIState.PreparingFirstHit;
      puckRigidbody = puck.rigidbody;

      goal = new Vector3(0, 0, 40.5f);
      targetDifficultyPosition = new Vector3(0, 0, 0);

      ignorePuckBehind = false;

      tagBlockers = "OtherReflector";

      ChangeDifficulty(AppSettings.Difficulty);
      // The attack range grows with speed: Normal (10) gives 11, and Inferno (19) gives 11.9.
      distanceToAtack = 10f + speed / 10f;

      GameplayTest.get.OnGoal += OnRestart;
         GameplayTest.get.OnPenalty += OnRestart;
   }

   void Update() {
      // The paddle is kept on the +z half, between z 1 and 42.3, with x between -18 and 18.
      rigidbody.position = new Vector3(
         Mathf.Clamp(rigidbody.position.x, -18, 18),
         0,
         Mathf.Clamp(rigidbody.position.z, 1f, 42.3f)
      );

      if (GameplayTest.get.State == State.Gameover || GameplayTest.get.State == State.Pause ||
            GameplayTest.get.State == State.Countdown || GameplayTest.get.State == State.Goal) {
         targetPosition = cachedRigidbody.position;
         cachedRigidbody.velocity = Vector3.zero;
      }
   }

   void FixedUpdate() {
      currentPosition = cachedRigidbody.position;

      currentSpeed = cachedRigidbody.velocity.magnitude;

      ray = new Ray(cachedTransform.position, puck.transform.position - cachedTransform.position);

      if (GameplayTest.get.State != State.Gameover && GameplayTest.get.State != State.Pause &&
            GameplayTest.get.State != State.Countdown && GameplayTest.get.State != State.Goal) {
         switch (state) {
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

            case AIState.PreparingFirstHit:
               PreparingFirstHit();
            break;

         }
      }
   }

   GameObject collisionStayGameObject;

   // Something reflect puck (specially if puck is stucked in the goal)
   void OnCollisionStay(Collision other) {
      GameObject go = other.gameObject;

      // After this step, the field always refers to the object in the current contact.
      if (collisionStayGameObject == null | collisionStayGameObject != go) {
         collisionStayGameObject = go;
      }

      // Both checks run in one call, so a paddle switched here to DefendGoal is also pushed 0.3
      // toward -z at once.
      if (collisionStayGameObject == puck && PuckTest.get.Contact && state == AIState.Chasing) {
         state = AIState.DefendGoal;
      }

      if (collisionStayGameObject == puck && PuckTest.get.Contact && state == AIState.DefendGoal) {
         cachedTransform.position = cachedTransform.position - new Vector3(0, 0, 0.3f);
      }

      // Contact with a blocker-tagged object nudges the paddle 0.1 toward -z on every stay event.
      if (collisionStayGameObject.tag == tagBlockers) {
         cachedTransform.position = cachedTransform.position - new Vector3(0, 0, 0.1f);
      }
   }

   void Defending() {
      targetPosition = targetDifficultyPosition - currentPosition;

      targetPosition += new Vector3(
         puckRigidbody.position.x / 1.5f,
         0,
         randomDepthOffset
      );

      // Normalised, so the paddle moves at exactly speed units per second toward a spot at depth 7
      // + speed or 15 + speed, plus an offset between -2 and 4.
      cachedRigidbody.velocity = targetPosition.normalized * speed;

      // The paddle chases when the puck is on this half and is still or moving toward the +z goal.
      if (puckRigidbody.velocity.z >= 0 && PuckTest.get.FieldPlacement == Players.PlayerTwo &&
            !PuckTest.get.EnableColliderOnTriggerExit) {
         state = AIState.Chasing;
      }

      // Prevents shoot the puck back to the enemy ahead of time
      if (PuckTest.get.FieldPlacement == Players.PlayerTwo) {
         // The timer counts only while the puck stays on this half; after more than 1.5 seconds
         // there, the paddle chases anyway.
         timer += Time.deltaTime;
      } else {
         timer = 0;
      }

      if (timer > 1.5f) {
         state = AIState.Chasing;

         timer = 0;
      }
   }

   void DefendingGoal() {
      targetPosition = goal - currentPosition;

      targetPosition += new Vector3(puckRigidbody.position.x / 1.5f, 0, 0);

      // Defend posture
      cachedRigidbody.velocity = targetPosition * speed / 7;

      if (PuckTest.get.FieldPlacement == Players.PlayerOne) {
         randomDepthOffset = UnityEngine.Random.Range(-2f, 4f);

         state = AIState.Defending;
      }

      // A puck behind the paddle and slower than 13 + speed (23 on Normal) is chased with
      // ignorePuckBehind set, so Chasing does not bounce straight back here.
      if (puckRigidbody.position.z > cachedRigidbody.position.z) {
         if (puckRigidbody.velocity.magnitude < 13f + speed) {
            ignorePuckBehind = true;

            state = AIState.Chasing;
         }
      } else if (puckRigidbody.position.z <= cachedRigidbody.position.z &&
            PuckTest.get.FieldPlacement == Players.PlayerTwo) {
         if (puckRigidbody.velocity.magnitude < 13f + speed) {
            state = AIState.Chasing;
         }
      }
   }

   void Chasing() {
      // Aims at the puck's x scaled by speed / 8 and sits speed - 5 behind it. Easy aims at 7/8 of
      // the puck's x and 2 behind, while Inferno aims at 19/8 of its x and 14 behind.
      targetPosition = new Vector3(
         puckRigidbody.position.x * (speed / 8),
         puckRigidbody.position.y,
         puckRigidbody.position.z + (speed - 5f)
      ) - currentPosition;

      // Only the distance check uses this point; the paddle steers by targetPosition.
      Vector3 pos = new Vector3(
         puckRigidbody.position.x,
         puckRigidbody.position.y,
         puckRigidbody.position.z + Mathf.Abs(puckRigidbody.position.x - currentPosition.x)
      );

      if (puckWasInCorner) {
         targetPosition = goal - currentPosition;

         timer += Time.deltaTime;

         if (timer > 1f) {
            if (PuckTest.get.Contact) {
               puckWasInCorner = false;

               puckInCorner = true;

               ignorePuckBehind = false;

               state = AIState.Atacking;

               timer = 0;
            } else {
               puckInCorner = false;

               puckWasInCorner = false;

               ignorePuckBehind = false;

               state = AIState.Chasing;

               timer = 0;
            }
         }
      }

      cachedRigidbody.velocity = targetPosition * speed / 5;

      if (Mathf.Abs(Vector3.Distance(pos, cachedRigidbody.position)) < distanceToAtack &&
            PuckTest.get.Contact && !PuckTest.get.EnableColliderOnTriggerExit) {
         puckInCorner = true;

         ignorePuckBehind = true;

         state = AIState.Atacking;
      } else if (Mathf.Abs(Vector3.Distance(pos, cachedRigidbody.position)) < distanceToAtack &&
            !PuckTest.get.Contact && !puckWasInCorner) {
         state = AIState.Atacking;
      }

      if (PuckTest.get.FieldPlacement == Players.PlayerOne) {
         randomDepthOffset = UnityEngine.Random.Range(-2f, 4f);

         state = AIState.Defending;

         ignorePuckBehind = false;
      }

      if (puckRigidbody.position.z > cachedRigidbody.position.z && !ignorePuckBehind) {
         state = AIState.DefendGoal;
      }

      // This timer is also used by the corner block above; more than one second in Chasing forces
      // an attack.
      timer += Time.deltaTime;

      if (timer > 1f) {
         timer = 0;

         ignorePuckBehind = true;

         state = AIState.Atacking;
      }
   }

   void Atacking() {
      // The paddle aims one unit behind the puck on the goal side, with a gain of 14 + speed / 5,
      // which is 16 on Normal.
      targetPosition = new Vector3(
         puckRigidbody.position.x,
         puckRigidbody.position.y,
         puckRigidbody.position.z + 1
      ) - currentPosition;

      if (PuckTest.get.Contact) {
         puckInCorner = true;
      }

      if (puckInCorner || ignorePuckBehind) {
         targetPosition = new Vector3(
            puckRigidbody.position.x,
            puckRigidbody.position.y,
            puckRigidbody.position.z + 1
         ) - currentPosition;

         timer += Time.deltaTime;

         if (timer > 0.3f && PuckTest.get.Contact) {
            puckWasInCorner = true;

            timer = 0;

            state = AIState.Chasing;
         }
      }

      cachedRigidbody.velocity = targetPosition * (14f + speed / 5);

      // The attack stops when the puck reaches the other half or flies off at a z velocity of at
      // most -(33 + speed / 10), which is -34 on Normal.
      if (PuckTest.get.FieldPlacement == Players.PlayerOne ||
            puckRigidbody.velocity.z <= -(33f + speed / 10)) {
         randomDepthOffset = UnityEngine.Random.Range(-2f, 4f);

         state = AIState.Defending;
      }

      if (puckRigidbody.position.z < 0) {
         state = AIState.Defending;
      }

      if (puckRigidbody.position.z > cachedRigidbody.position.z && !ignorePuckBehind) {
         state = AIState.DefendGoal;

         ignorePuckBehind = false;
      }
   }

   void PreparingFirstHit() {
      // An odd total score approaches from the left. For example, 2 + 1 = 3 sets isLeftFirstHit to
      // true.
      isLeftFirstHit = Convert.ToBoolean((GameplayTest.get.PlayerOneScore +
            GameplayTest.get.PlayerTwoScore) % 2);

      state = AIState.FirstHit;
   }
   void FirstHit() {
      if (isLeftFirstHit) {
         // Aims 7 units to one side of the puck and 3 behind it, then moves at a fixed 13 after
         // normalising.
         targetPosition = new Vector3(puckRigidbody.position.x - 7, 0f, puckRigidbody.position.z + 3) -
               cachedTransform.position;
      } else {
         targetPosition = new Vector3(puckRigidbody.position.x + 7, 0f, puckRigidbody.position.z + 3) -
               cachedTransform.position;
      }

      float distance = puck.transform.position.z - cachedTransform.position.z;

      targetPosition.Normalize();

      if (PuckTest.get.FieldPlacement == Players.PlayerTwo) {
         cachedRigidbody.velocity = targetPosition * 13;
      } else if (PuckTest.get.FieldPlacement == Players.PlayerOne) {
         state = AIState.Defending;
      }

      if (Mathf.Abs(distance) < distanceToAtack) {
         state = AIState.Atacking;
      }
   }
   // Something to decelerate if colliding the puck
   void OnCollisionEnter(Collision other) {
      // Without contact, the puck gets an impulse away from the paddle scaled by speed / 1.2. With
      // contact, it gets a smaller continuous force back toward the paddle. In both cases the
      // paddle retreats to DefendGoal.
      if (other.gameObject == puck && state == AIState.Atacking && !PuckTest.get.Contact) {
         other.rigidbody.AddForce((puckRigidbody.position - cachedRigidbody.position) * speed / 1.2f,
               ForceMode.Impulse);

         state = AIState.DefendGoal;
      } else if (other.gameObject == puck && state == AIState.Atacking && PuckTest.get.Contact) {
         other.rigidbody.AddForce((cachedRigidbody.position - puckRigidbody.position) * speed);

         state = AIState.DefendGoal;
      }

      if (PrefabStickHit.CountSpawned() < 3) {
         PrefabStickHit.Spawn().transform.position = other.contacts[0].point;
      }
   }

   void OnRestart() {
      if (PuckTest.get.FieldPlacement == Players.PlayerTwo) {
         state = AIState.PreparingFirstHit;
      } else {
         state = AIState.Defending;
      }
   }

   public void ChangeDifficulty(Difficulties difficulty) {
      // Stored first because GetSpeed reads AppSettings.Difficulty. distanceToAtack is computed
      // only in Start, so a later call here leaves it unchanged.
      AppSettings.Difficulty = difficulty;
      speed = GetSpeed();

      if (difficulty == Difficulties.Easy || difficulty == Difficulties.Normal ||
            difficulty == Difficulties.Hard) {
         // The defensive depth is 7 + speed for the lower three levels (Easy gives 14) and 15 +
         // speed for the rest (Inferno gives 34).
         targetDifficultyPosition = new Vector3(cachedTransform.position.x, 0, 7 + speed);
      } else {
         targetDifficultyPosition = new Vector3(cachedTransform.position.x, 0, 15 + speed);
      }
   }

   void OnGUI() {
   }

   public float GetSpeed() {
      switch (AppSettings.Difficulty) {
            case Difficulties.Easy:
               return 7;
            case Difficulties.Normal:
               return 10f;
            case Difficulties.Hard:
               return 13;
            case Difficulties.Hell:
               return 13.5f;
            case Difficulties.Hardcore:
               return 16;
            case Difficulties.Inferno:
               return 19;
            // Any difficulty value not listed falls back to a speed of 9.
            default:
               return 9;
      }
   }
}
