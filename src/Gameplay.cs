/*
 * Runs one match. Awake wires up the singletons, the human stick and the AI stick. Start charges
 * the stake and begins a countdown coroutine, and Update then counts TimeLeft down while State is
 * Playtime. Puck collisions call Goal, which scores and resets positions. When time runs out,
 * GameOver either settles the stake and shows results, or reports to a Nextpeer tournament and
 * returns to the menu. The pause, resume, volume and menu buttons act on the shared State that
 * Player and Puck read each frame, and an orientation change both rescales the UI root and nearly
 * freezes time for half a second.
 */
using UnityEngine;
using System.Collections;

public class Gameplay : MonoBehaviour 
{
	public VoidEvent OnGoal;
	public VoidEvent OnPenalty;
	/// <summary>
	/// Assigned in Awake; Player and Puck read State and raise OnPenalty through it.
	/// </summary>
	public static Gameplay get;
	public GameObject StickOne;
	public GameObject StickTwo;
	public int PlayerOneScore = 0;
	public int PlayerTwoScore = 0;
	public float TimeLeft;
	public State State;
	public bool Pause;
	private AI ai;
	private Vector3 puckMovement = Vector3.zero;

	void Awake()
	{
		get = this;
		State = State.Countdown;

		StickOne.AddComponent<Player>().Type = Players.PlayerOne;

		StickTwo.AddComponent<AI>();

		ai = StickTwo.GetComponent<AI>();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		UIGame.get.DefaultState();
		UIGame.get.ShowGameplayPanels();

		// Both handlers stay subscribed until the main-menu button removes them.
		CameraOrientation.get.OnOrientationChanged += OrientationChanged;
		CameraOrientation.get.OnOrientationChanged += PauseActivity;
	}
	
	void Start ()
	{
		// The stake (Difficulty as an int) is charged at the start of every match, before any
		// result is known.
		AppSettings.Money -= (int)AppSettings.Difficulty;
		ResetObjects ();
		ApplySpritesVolume();
		StartCoroutine(Countdown());
	}

	private IEnumerator Countdown()
	{
		UIGame.get.LabelCountdown.text = string.Empty;
		AudioManager.get.PlaySound("Countdown");
		UIGame.get.LabelCountdown.text = "3";
		// Only the first step waits 0.7 s, so the countdown lasts 2.7 s before State becomes
		// Playtime and Puck lets the puck move.
		yield return new WaitForSeconds(0.7f);
		UIGame.get.LabelCountdown.text = "2";
		yield return new WaitForSeconds(1f);
		UIGame.get.LabelCountdown.text = "1";
		yield return new WaitForSeconds(1f);
		UIGame.get.LabelCountdown.text = string.Empty;
		get.State = State.Playtime;
	}

	void Update ()
	{
		if (State == State.Playtime)
		{
			TimeLeft -= Time.deltaTime;
			// The cast truncates, so the match ends once TimeLeft drops below 1, e.g. at 0.98.
			// Setting Gameover first keeps this block from running on later frames.
			if ((int)TimeLeft == 0)
			{
				State = State.Gameover;
				GameOver();
			}

			// TimeLeft 125.7 gives min 2 and sec 5, shown as "2:05".
			int min = (int)TimeLeft / 60;
			int sec = (int)TimeLeft - min * 60;
			UIGame.get.LabelTime.text = string.Format("{0:0}:{1:00}", min, sec);

			UIGame.get.LabelScoreP1.text = PlayerOneScore.ToString();
			UIGame.get.LabelScoreP2.text = PlayerTwoScore.ToString();
		}
	}

	private void GameOver()
	{
		// A positive difference means PlayerOne, the human stick, won; the difference itself is
		// shown as the result score.
		int scoreResult = PlayerOneScore - PlayerTwoScore;
		if (AppSettings.IsMultiplayer && Nextpeer.IsCurrentlyInTournament())
		{
			// A loss reports 0, since a negative difference would wrap when cast to uint; a
			// tournament takes no stake, so nothing is paid out.
			Nextpeer.ReportControlledTournamentOverWithScore((uint)Mathf.Max(scoreResult, 0));
			Application.LoadLevel("Menu");
			return;
		}

		string moneyResult = string.Empty;
		Debug.Log("res: " + AppSettings.Difficulty.ToString() + " ::: " + (int)AppSettings.Difficulty + " ::: " + ((int)AppSettings.Difficulty * 2));
		// These branches settle the stake taken in Start. With Difficulty worth 3, money of 100
		// drops to 97: a draw restores 100, a win ends at 103 and shows "+3", and a loss stays at
		// 97 and shows "-3".
		if (scoreResult == 0)
		{
			UIGame.get.LabelResultsWinLoose.text = "DRAW";
			moneyResult = "+0";
			AppSettings.Money += (int)AppSettings.Difficulty;
		}
		else if (scoreResult > 0)
		{
			UIGame.get.LabelResultsWinLoose.text = "YOU WIN!";
			moneyResult = "+" + (int)AppSettings.Difficulty;
			AppSettings.Money += (int)AppSettings.Difficulty * 2;
			AudioManager.get.PlaySound("YouWon");
		}
		else if (scoreResult < 0)
		{
			UIGame.get.LabelResultsWinLoose.text = "YOU LOOSE";
			moneyResult = "-" + (int)AppSettings.Difficulty;
			AudioManager.get.PlaySound("Loser");
		}
		UIGame.get.LabelResultsScore.text = scoreResult.ToString();
		UIGame.get.LabelResultsMoney.text = moneyResult;

		UIGame.get.ShowResultsPanels();
	}

	void OnGUI()
	{
	}

	public void Goal(Players player)
	{
		Debug.Log("Goal");
		// Handlers subscribed to OnGoal run while State is Goal; State returns to Playtime within
		// this same call, after the reset.
		State = State.Goal;
		AudioManager.get.PlaySound("Goal");
		switch (player)
		{
			case Players.PlayerOne:
				PlayerOneScore ++;
			break;
			case Players.PlayerTwo:
				PlayerTwoScore ++;
			break;
		}
		if (OnGoal != null)
			OnGoal();

		ResetObjects();

		State = State.Playtime;
	}
	private void ResetObjects()
	{
		// The puck is stopped and centred directly, the human stick only gets a new target that
		// Player moves toward, and the AI stick is placed at once.
		Puck.get.Movement = Vector3.zero;
		Puck.get.rigidbody.position = new Vector3(0f, 0f, 0f);

		StickOne.GetComponent<Player>().targetStickPosition = new Vector3(0f, 0f, -9f);
		StickTwo.rigidbody.position = new Vector3(0f, 0f, 9f);
	}
	void OnApplicationQuit()
	{
		// Quitting during a multiplayer tournament reports a forfeit; otherwise nothing happens.
		LeaveTournament ();
	}
	private void LeaveTournament()
	{
		if (AppSettings.IsMultiplayer && Nextpeer.IsCurrentlyInTournament())
		{
			Nextpeer.ReportForfeitForCurrentTournament();
		}
	}

	public void ButtonShareOnClick()
	{
	}
	private void Post()
	{
	}
	
	void PauseActivity (ScreenOrientation orientation)
	{
		// Started by name, so that stopping by name ends an earlier pause.
		StopCoroutine("HackPause");
		StartCoroutine("HackPause", 0.5f);
	}
	private IEnumerator HackPause(float pauseTime)
	{
		// Scaled time barely advances now, so the wait is measured in real time, and yielding 0
		// resumes on the next frame.
		Time.timeScale = 0.000001f;

		ScreenLogger.get.Message("Pause: true");
		float pauseEndTime = Time.realtimeSinceStartup + pauseTime;
		while (Time.realtimeSinceStartup < pauseEndTime)
		{
			yield return 0;
		}

		Time.timeScale = 1;
		ScreenLogger.get.Message("Pause: false");
	}

	public void ButtonVolumeOnClick()
	{
		AppSettings.SoundEnabled = !AppSettings.SoundEnabled;
		ApplySpritesVolume();
	}
	/// <summary>
	/// Picks the button sprites for the current sound setting; Start calls it so the button matches
	/// the stored value.
	/// </summary>
	private void ApplySpritesVolume()
	{
		if (AppSettings.SoundEnabled)
		{
			UIGame.get.ButtonVolume.normalSprite = "Sound";
			UIGame.get.ButtonVolume.hoverSprite = "Sound";
			UIGame.get.ButtonVolume.pressedSprite = "Sound_tap";
			UIGame.get.ButtonVolume.disabledSprite = "Sound_tap";
		}
		else
		{
			UIGame.get.ButtonVolume.normalSprite = "mute_butt";
			UIGame.get.ButtonVolume.hoverSprite = "mute_butt";
			UIGame.get.ButtonVolume.pressedSprite = "mute_butt_tap";
			UIGame.get.ButtonVolume.disabledSprite = "mute_butt_tap";
		}
	}

	public void ButtonPauseOnClick()
	{
		// Pause is ignored during the countdown. The puck's velocity is kept in puckMovement
		// because Puck clears Movement on every paused frame, and resume restores it.
		if (State == State.Countdown)
			return;

		State = State.Pause;

		puckMovement = Puck.get.Movement;
		Puck.get.Movement = Vector3.zero;

		UIGame.get.ShowPausePanels();
	}
	public void ButtonResumeOnClick()
	{
		UIGame.get.HidePausePanels();

		Puck.get.Movement = puckMovement;

		State = State.Playtime;
	}
	public void ButtonMainMenuOnClick()
	{
		// The orientation handlers are removed before the scene changes, and PlayerPrefs are
		// written to disk before the menu loads.
		CameraOrientation.get.OnOrientationChanged -= OrientationChanged;
		CameraOrientation.get.OnOrientationChanged -= PauseActivity;

		PlayerPrefs.Save();
		Application.LoadLevel("Menu");
	}

	/// <summary>
	/// Sets the UI root's manual height: 900 for either portrait, 650 for either landscape, and 0
	/// for any other orientation value.
	/// </summary>
	public void OrientationChanged (ScreenOrientation orientation)
	{
		int height = 0;
		switch (orientation)
		{
			case ScreenOrientation.Portrait:
				height = 900;
				break;
			case ScreenOrientation.PortraitUpsideDown:
				height = 900;
				break;
			case ScreenOrientation.LandscapeLeft:
				height = 650;
				break;
			case ScreenOrientation.LandscapeRight:
				height = 650;
				break;
		}
		UIGame.get.Root.manualHeight = height;
	}
}
