/*
 * Drives one computer-controlled paddle as a small state machine over a puck on a two-sided table.
 * Awake finds the puck and works out the paddle's side by raycasting down onto a tagged floor.
 * That side then fixes its goal, its defensive spot and its allowed depth range. Each physics step
 * runs the handler for the current state, which sets the paddle's velocity and may pick the next
 * state. The timer and the corner and behind-the-puck flags are shared by all handlers and carry
 * over between states. Update keeps the paddle in bounds and freezes it outside live play, and
 * OnRestart, hooked to the goal event, picks the opening state.
 */
using System;
using UnityEngine;

public class AIMenu : CachedComponent {
   /// <summary>
   /// Static handle assigned in Awake; if several instances exist, the last one to wake wins.
   /// </summary>
   public static AIMenu get;

   public GameObject PrefabStickHit;

   private GameObject puck;
   private Rigidbody puckRigidbody;
   private Players player;
   /// <summary>
   /// Starts at Defending, the first enum member, until OnRestart in Start overrides it.
   /// </summary>
   private AIState state;

   private Vector3 currentPosition;
   private Vector3 targetPosition;
   private Vector3 easyDifficultyPosition;
   private Vector3 hardDifficultyPosition;
   private Vector3 targetDifficultyPosition;
   private Vector3 goal;
   /// <summary>
   /// Update reads only y and z, as the lower and upper bounds for the paddle's z.
   /// </summary>
   private Vector3 clampZ;

   private RaycastHit hit;

   float speed;
   float distanceToAtack;
   float timer;
   float randomDepthOffset;
   bool ignorePuckBehind;
   bool puckInCorner;
   bool puckWasInCorner;

   string tagBlockers;

   public enum AIState {
      Defending, DefendGoal, Chasing, Atacking,
      FirstHit
   }

   void Awake() {
      get = this;

      // PuckTest.get must already be assigned when this Awake runs, or this line throws.
      puck = PuckTest.get.gameObject;
      puckRigidbody = puck.rigidbody;

      Initialization();
   }
   void Start() {
      GameplayMenu.get.OnGoal += OnRestart;

      OnRestart();

      ignorePuckBehind = false;
   }

   void Initialization() {
      // If the ray hits neither tagged floor, player is not assigned here, and goal,
      // targetDifficultyPosition and clampZ are set only for the two known sides.
      if (Physics.Raycast(gameObject.transform.position, Vector3.down, out hit)) {
         if (hit.transform.CompareTag("FloorOne")) {
            player = Players.PlayerOne;
         } else if (hit.transform.CompareTag("FloorTwo")) {
            player = Players.PlayerTwo;
         }
      }
      if (player == Players.PlayerOne) {
         goal = new Vector3(0f, 0f, -41);
      } else if (player == Players.PlayerTwo) {
         goal = new Vector3(0f, 0f, 41);
      }

      speed = 7f;
      distanceToAtack = 9f;

      if (player == Players.PlayerOne) {
         targetDifficultyPosition = new Vector3(transform.position.x, 0, -35);
      } else if (player == Players.PlayerTwo) {
         targetDifficultyPosition = new Vector3(transform.position.x, 0, 35);
      }

      if (player == Players.PlayerOne) {
         clampZ = new Vector3(cachedRigidbody.position.z, -42f, -1f);
      } else if (player == Players.PlayerTwo) {
         clampZ = new Vector3(cachedRigidbody.position.z, 1f, 42f);
      }
   }

   void Update() {
      // Clamping every frame keeps the paddle on its own half: x stays within -18 to 18, y is
      // pinned to 0, and for PlayerOne a z of -50 becomes -42.
      cachedRigidbody.position = new Vector3(
         Mathf.Clamp(cachedRigidbody.position.x, -18, 18),
         0,
         Mathf.Clamp(cachedRigidbody.position.z, clampZ.y, clampZ.z)
      );

      // Outside live play, the paddle is held still and its target is set to where it already is.
      if (GameplayMenu.get.State == State.Gameover || GameplayMenu.get.State == State.Pause ||
            GameplayMenu.get.State == State.Countdown || GameplayMenu.get.State == State.Goal) {
         targetPosition = cachedRigidbody.position;
         cachedRigidbody.velocity = Vector3.zero;
      }
   }

   void FixedUpdate() {
      currentPosition = cachedRigidbody.position;

      if (GameplayMenu.get.State != State.Gameover && GameplayMenu.get.State != State.Pause &&
            GameplayMenu.get.State != State.Countdown && GameplayMenu.get.State != State.Goal) {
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

         }
      }
   }

   void Defending() {
      // The offset from the paddle to its defensive spot drives the velocity, so the paddle slows
      // as it arrives. For example, with the paddle at z -30 and a depth offset of 0, the z offset
      // is -5, and the z velocity is -5 * 7 / 3, about -11.7.
      targetPosition = targetDifficultyPosition - cachedRigidbody.position;

      targetPosition += new Vector3(
         puckRigidbody.position.x / 1.2f - cachedRigidbody.position.x,
         0,
         randomDepthOffset
      );

      cachedRigidbody.velocity = targetPosition * speed / 3;

      if ((player == Players.PlayerOne &&
            puckRigidbody.velocity.z == 0 && PuckTest.get.FieldPlacement == player) ||

            (player == Players.PlayerTwo &&
            puckRigidbody.velocity.z == 0 && PuckTest.get.FieldPlacement == player)) {
         state = AIState.Chasing;
      }

      // Chases while the puck is on this side and not moving toward the far side faster than 6
      // units per second. For PlayerOne that far side is +z.
      if ((player == Players.PlayerOne &&
            puckRigidbody.velocity.z < 6 && PuckTest.get.FieldPlacement == player) ||

            (player == Players.PlayerTwo &&
            puckRigidbody.velocity.z > -6 && PuckTest.get.FieldPlacement == player)) {
         state = AIState.Chasing;
      }
   }

   void DefendingGoal() {
      // Pulls toward the goal mouth with a gain of speed / 5, shifted sideways toward the puck's x
      // scaled down by 1.4.
      targetPosition = goal - currentPosition;

      targetPosition += new Vector3(puckRigidbody.position.x / 1.4f - cachedRigidbody.position.x, 0f, 0f);

      cachedRigidbody.velocity = targetPosition * speed / 5f;

      // When the puck leaves this half, a new depth offset between -4 and 4 is drawn for
      // Defending.
      if (PuckTest.get.FieldPlacement != player) {
         randomDepthOffset = UnityEngine.Random.Range(-4f, 4f);

         state = AIState.Defending;
      }

      // A slow puck behind the paddle is chased with ignorePuckBehind set, so Chasing will not
      // bounce straight back to guarding the goal.
      if ((player == Players.PlayerOne && puckRigidbody.position.z > cachedRigidbody.position.z &&
            puckRigidbody.velocity.magnitude < 8f) ||

            (player == Players.PlayerTwo && puckRigidbody.position.z < cachedRigidbody.position.z &&
            puckRigidbody.velocity.magnitude < 8f)) {
         ignorePuckBehind = true;

         state = AIState.Chasing;
      } else if ((player == Players.PlayerOne && puckRigidbody.position.z > cachedRigidbody.position.z &&
            PuckTest.get.FieldPlacement == player && puckRigidbody.velocity.magnitude > 5f) ||

            (player == Players.PlayerTwo && puckRigidbody.position.z < cachedRigidbody.position.z &&
            PuckTest.get.FieldPlacement == player) && puckRigidbody.velocity.magnitude > 5f) {
         state = AIState.Chasing;
      }

      // After more than 2 seconds in this state, the paddle chases regardless and resets the
      // shared timer.
      timer += Time.deltaTime;

      if (timer > 2f) {
         ignorePuckBehind = true;

         state = AIState.Chasing;

         timer = 0;
      }
   }

   void Chasing() {
      // The aim point is moved behind the puck, toward this paddle's goal, by the sideways gap.
      // For example, with PlayerOne, a puck at (3, 0, -10) and the paddle at x -2, zpos is -15.
      float zpos = puckRigidbody.position.z;
      if (player == Players.PlayerTwo) {
         zpos = puckRigidbody.position.z + Mathf.Abs(puckRigidbody.position.x - cachedRigidbody.position.x);
      } else if (player == Players.PlayerOne) {
         zpos = puckRigidbody.position.z - Mathf.Abs(puckRigidbody.position.x - cachedRigidbody.position.x);
      }

      targetPosition = new Vector3(
         puckRigidbody.position.x,
         puckRigidbody.position.y,
         zpos
      ) - cachedRigidbody.position;

      Vector3 pos = new Vector3(puckRigidbody.position.x, puckRigidbody.position.y, zpos);

      // Normalising makes the chase speed a constant 7 * 5 = 35, whatever the distance.
      targetPosition.Normalize();

      // Prevents get stuck in the corner
      if (puckWasInCorner) {
         // The paddle backs toward its own goal for just over a second. The return then leaves the
         // velocity from the previous step in place for that frame.
         targetPosition = goal - cachedRigidbody.position;

         targetPosition.Normalize();

         timer += Time.deltaTime;

         if (timer > 1f) {
            if (PuckTest.get.Contact) {
               puckWasInCorner = false;

               puckInCorner = true;

               state = AIState.Atacking;

               timer = 0;

               return;
            } else {
               puckInCorner = false;

               puckWasInCorner = false;

               state = AIState.Chasing;

               timer = 0;

               return;
            }
         }
      }

      cachedRigidbody.velocity = targetPosition * speed * 5;

      // Within 9 units of the aim point, the paddle attacks, and puckInCorner records whether the
      // puck was in contact.
      if (Mathf.Abs(Vector3.Distance(pos, cachedRigidbody.position)) < distanceToAtack &&
            PuckTest.get.Contact && !puckWasInCorner) {
         puckInCorner = true;

         state = AIState.Atacking;

         timer = 0;
      } else if (Mathf.Abs(Vector3.Distance(pos, cachedRigidbody.position)) < distanceToAtack &&
            !PuckTest.get.Contact && !puckWasInCorner) {
         puckInCorner = false;

         state = AIState.Atacking;

         timer = 0;
      }

      // The checks below run after the ones above, so the last matching state assignment in this
      // call wins.
      if (PuckTest.get.FieldPlacement != player) {
         randomDepthOffset = UnityEngine.Random.Range(-4f, 4f);

         state = AIState.Defending;

         ignorePuckBehind = false;
      }

      // Unless ignorePuckBehind is set, a puck that has slipped behind the paddle sends it back to
      // guard the goal.
      if ((player == Players.PlayerOne && puckRigidbody.position.z < cachedRigidbody.position.z &&
            !ignorePuckBehind) ||

            (player == Players.PlayerTwo && puckRigidbody.position.z > cachedRigidbody.position.z &&
            !ignorePuckBehind)) {
         state = AIState.DefendGoal;
      }
   }

   void Atacking() {
      // Not normalised, so the velocity is the offset times 7 and grows with distance to the puck.
      targetPosition = puckRigidbody.position - cachedRigidbody.position;

      if (PuckTest.get.Contact) {
         puckInCorner = true;
      }
      if (puckInCorner) {
         targetPosition = puckRigidbody.position - cachedRigidbody.position;

         timer += Time.deltaTime;

         // If contact lasts more than 0.3 seconds, the paddle marks the puck as cornered and goes
         // back to Chasing, which retreats toward the goal first.
         if (timer > 0.3f && PuckTest.get.Contact) {
            puckWasInCorner = true;

            timer = 0;

            state = AIState.Chasing;

            return;
         }
      }

      cachedRigidbody.velocity = targetPosition * speed;

      // A puck heading away from this side faster than 6 units per second ends the attack.
      if ((player == Players.PlayerOne && puckRigidbody.velocity.z > 6f) ||
            (player == Players.PlayerTwo && puckRigidbody.velocity.z < -6f)) {
         randomDepthOffset = UnityEngine.Random.Range(-4f, 4f);

         state = AIState.Defending;
      }

      if (PuckTest.get.FieldPlacement != player) {
         randomDepthOffset = UnityEngine.Random.Range(-4f, 4f);

         state = AIState.Defending;
      }

      if ((player == Players.PlayerOne && puckRigidbody.position.z < cachedRigidbody.position.z &&
            !ignorePuckBehind) ||

            (player == Players.PlayerTwo && puckRigidbody.position.z > cachedRigidbody.position.z &&
            !ignorePuckBehind)) {
         state = AIState.DefendGoal;

         ignorePuckBehind = false;
      }
   }

   void FirstHit() {
      // Unlike the other handlers, this one aims by transform positions and uses a fixed speed of
      // 10.
      targetPosition = puck.transform.position - transform.position;

      float distance = puck.transform.position.z - transform.position.z;

      targetPosition.Normalize();

      if (PuckTest.get.FieldPlacement == player) {
         cachedRigidbody.velocity = targetPosition * 10f;
      } else if (PuckTest.get.FieldPlacement != player) {
         state = AIState.Defending;
      }

      // Only the z gap counts, so a puck within 9 units along z triggers an attack even when it is
      // far off to the side.
      if (Mathf.Abs(distance) < distanceToAtack) {
         state = AIState.Atacking;
      }
   }

   void OnRestart() {
      // The opening state depends on which half the puck is on after a reset.
      if (PuckTest.get.FieldPlacement == player) {
         state = AIState.FirstHit;
      } else if (PuckTest.get.FieldPlacement != player) {
         state = AIState.Defending;
      }
   }

   void OnCollisionEnter(Collision collision) {
      // A hit effect spawns at the first contact point only while fewer than three are counted as
      // spawned.
      if (PrefabStickHit.CountSpawned() < 3) {
         PrefabStickHit.Spawn().transform.position = collision.contacts[0].point;
      }
   }
}
