using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GameplayTest : MonoBehaviour
{
	public VoidEvent			OnGoal;
	public VoidEvent			OnPenalty;

	public static GameplayTest	get;
	public GameObject			StickOne;
	public GameObject 			StickTwo;
	public int 					PlayerOneScore;
	public int 					PlayerTwoScore;
	public float 				TimeLeft;
	public State 				State;
	public bool 				Pause;

	private int					spawnCount	= 0;

	private Vector3				puckVelocity	= Vector3.zero;
	private Vector3				playerVelocity	= Vector3.zero;
	private Vector3				puckPosition	= Vector3.zero;

	private Vector3[]			puckPositions	= new Vector3[2]{new Vector3 (0f, 0f, 10.8f), new Vector3 (0f, 0f, -10.8f)};

	private void Awake () {
		
		get	= this;
		SpawnReflectors.Spawn ();
		State	= State.Countdown;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		CameraOrientation.get.OnOrientationChanged  += OnOrientationChanged;
		CameraOrientation.get.OnCameraMoveStart += StopGameplay;
		CameraOrientation.get.OnCameraMoveEnd += StartGameplay;
	}
	
	private void Start () {
		
		UIGame.get.DefaultState ();
		UIGame.get.ShowGameplayPanels ();
		NGUITools.Broadcast ("Refresh");
		
#if UNITY_ANDROID
		if (AppSettings.IsMultiplayer == false) {
			
			int bet = (int) AppSettings.Difficulty;
			AppSettings.Money -= bet;
		}
		
		ResetObjects ();
		ApplySpritesVolume ();

		StartCoroutine (Countdown ());
		
		Plugins.get.HideMoPubBanner();
#endif
	}
	
	private IEnumerator Countdown () {
		
		UIGame.get.LabelCountdown.text = string.Empty;
		
		yield return new WaitForSeconds (0.7f);

		#if UNITY_ANDROID
		if ((PlayGameServices.isSignedIn () & (AppSettings.Difficulty == Difficulties.Easy))) {
		
			PlayGameServices.unlockAchievement ("YOUR_ACHIEVEMENT_ID_EASY", true);
		}
		#endif
	
		Plugins.get.HideMoPubBanner();

		EveryplayController.get.Record();

		AudioManager.get.PlaySound ("Countdown");
		UIGame.get.LabelCountdown.text = "3";
		yield return new WaitForSeconds (1f);
		UIGame.get.LabelCountdown.text = "2";
		yield return new WaitForSeconds (1f);
		UIGame.get.LabelCountdown.text = "1";
		yield return new WaitForSeconds (1f);
		Plugins.get.HideMoPubBanner();
		UIGame.get.LabelCountdown.text = string.Empty;

		State	= State.Playtime;
		AudioManager.get.PlayMusic ("Music");
	}
	
	private void Update () {
		
		if (State == State.Playtime) {
			
			TimeLeft -= Time.deltaTime;
			
			if ((int) TimeLeft == 0) {
								
				State	= State.Gameover;
				
				GameOver ();
			}
			
			int minutes	= (int) TimeLeft / 60;
			int seconds = (int) TimeLeft - 60 * minutes;
			
			UIGame.get.LabelTime.text		= string.Format ("{0:0}:{1:00}", minutes, seconds);
			UIGame.get.LabelScoreP1.text	= PlayerOneScore.ToString ();
			UIGame.get.LabelScoreP2.text	= PlayerTwoScore.ToString ();
		}
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			
			if (State == State.Playtime) {
				
				ButtonPauseOnClick ();

			} else if (State == State.Pause) {

				ButtonResumeOnClick ();
			}
		}

		if ((Screen.orientation == ScreenOrientation.LandscapeRight) |
		    (Screen.orientation == ScreenOrientation.LandscapeLeft) |
		    (Screen.orientation == ScreenOrientation.Landscape)) {
			
			UIGame.get.Root.manualHeight = 650;
		
		} else if ((Screen.orientation == ScreenOrientation.PortraitUpsideDown) |
		           (Screen.orientation == ScreenOrientation.Portrait)) {
			
			UIGame.get.Root.manualHeight = 900;
		}
	}
	
	private void GameOver () {

		int scoreResult	= PlayerOneScore - PlayerTwoScore;

		Plugins.get.ShowMoPubGameBanner ();
		
		PuckTest.get.rigidbody.velocity	= Vector3.zero;
		
		if (Everyplay.IsRecording () == true) {
			EveryplayController.get.Stop();

			UIGame.get.ButtonReplay.gameObject.SetActive (true);
		}
		if (AppSettings.IsMultiplayer == false) {
			
			#region SingleState
			
			string profit	= string.Empty;
			
			if (scoreResult == 0) {
				
				UIGame.get.LabelResultsWinLoose.text = "DRAW";
				profit	= "+0";
				
				AppSettings.Money	+= (int) AppSettings.Difficulty;
				AudioManager.get.PlaySound ("Victory");
				
			} else if (scoreResult > 0) {
				
				UIGame.get.LabelResultsWinLoose.text	= "YOU WIN!";
				profit	= "+" + (int) AppSettings.Difficulty;
				
				AppSettings.Money	+= (int) AppSettings.Difficulty * 2;
				AudioManager.get.PlaySound ("Victory");
				
			} else if (scoreResult < 0) {
				
				UIGame.get.LabelResultsWinLoose.text = "YOU LOOSE";
				profit	= "-" + (int) AppSettings.Difficulty;
				
				AudioManager.get.PlaySound ("Defeat");
			}
			
			UIGame.get.LabelResultsScore.text	= scoreResult.ToString ();
			UIGame.get.LabelResultsMoney.text	= profit;

			UIGame.get.ShowResultsPanels ();

			#if UNITY_ANDROID
			if (PlayGameServices.isSignedIn () && scoreResult > 0) {

				int multiplier	= AppSettings.DifficultyMultipliers [AppSettings.Difficulty];
				string leaderboardKey	= AppSettings.TableLeaderboardKeys [AppSettings.SelectedTable];

				PlayGameServices.submitScore (leaderboardKey, scoreResult * multiplier);

				switch (AppSettings.Difficulty) {

					case Difficulties.Normal:

						PlayGameServices.unlockAchievement ("YOUR_ACHIEVEMENT_ID_NORMAL", true);
						break;

					case Difficulties.Hard:

						PlayGameServices.unlockAchievement ("YOUR_ACHIEVEMENT_ID_HARD", true);
						break;

					case Difficulties.Hell:

						PlayGameServices.unlockAchievement ("YOUR_ACHIEVEMENT_ID_HELL", true);
						break;

					case Difficulties.Hardcore:

						PlayGameServices.unlockAchievement ("YOUR_ACHIEVEMENT_ID_HARDCORE", true);
						break;

					case Difficulties.Inferno:

						PlayGameServices.unlockAchievement ("YOUR_ACHIEVEMENT_ID_INFERNO", true);
						break;
				}
			}
			#endif


			#endregion
			
		} else {

			AppSettings.MultiplayerScore	= 100 + scoreResult;
			AppSettings.ReportScoreEvent	+= AppSettings.EndTournament;

			Application.LoadLevel ("Menu");
		}
	}

	public void Goal (Players player) {
		
		if (State == State.Playtime) {
			
			State	= State.Goal;

			AudioManager.get.PlaySound ("Goal");
			
			switch (player) {
				
				case Players.PlayerOne:
					
					PlayerOneScore++;
					
				break;
				
				case Players.PlayerTwo:
					
					PlayerTwoScore++;
					
				break;
			}
			
			StartCoroutine (ResetObjectsGoal ());
		}
	}
	
	private IEnumerator ResetObjectsGoal () {

		PuckTest.get.gameObject.transform.GetChild(0).gameObject.SetActive (false);
		
		PuckTest.get.rigidbody.velocity	= Vector3.zero;
		PuckTest.get.rigidbody.position	= Vector3.zero;
		
		yield return new WaitForSeconds (1f);

		// A pause taken during the goal is waited out, so play does not start under the pause panel.
		while (State == State.Pause) {
			yield return null;
		}
		
		ResetObjects ();

		yield return null;
		
		PuckTest.get.gameObject.transform.GetChild(0).gameObject.SetActive (true);
		
		State	= State.Playtime;
	}
	
	public void ResetObjects () {
			
		if (IsOdd(spawnCount / 2)) {
			
			PuckTest.get.SpawnOnPlayerSide();
			
		} else {
			
			PuckTest.get.SpawnOnAISide();
		}

		if (OnGoal != null) {

			OnGoal();
		}

		spawnCount++;
	}

	private bool IsOdd (int value) {
	    
		return value % 2 != 0;
	}
	
	private void LeaveTournament () {
		
		if (AppSettings.IsMultiplayer && Nextpeer.IsCurrentlyInTournament ()) {
			
			Nextpeer.ReportForfeitForCurrentTournament ();
		}
	}
	
	public void ButtonShareOnClick () {
			
		FacebookManager.sessionOpenedEvent -= Post;
		FacebookManager.sessionOpenedEvent += Post;
		FacebookAndroid.init (true);
		FacebookAndroid.login ();
	}
	
	private void Post () {

		if (FacebookAndroid.isSessionValid ()) {
			
			string 						type 	= "stream.publish";
			Dictionary<string, string>	p 		= new Dictionary<string, string>();
			
			p.Add ("link", "https://play.google.com/store/apps/details?id=YOUR_APP_ID");
			p.Add ("picture", "http://images.example/share.png");
			p.Add ("name", "Download now for free!");
			p.Add ("caption", "«Air Hockey: Puck Duel»");
			p.Add ("description", "Hey! Try to beat my score " + (PlayerOneScore - PlayerTwoScore) + "! Air Hockey is super, the best airhockey i've ever seen");
			
			FacebookAndroid.showDialog (type, p);
			FacebookManager.sessionOpenedEvent -= Post;
		}		
	}
	
	private void PauseActivity (ScreenOrientation orientation) {
		
		//here is the logic to pause Gameplay Activity
		
		StopCoroutine ("HackPause");
		StartCoroutine ("HackPause", 0.5f);
	}
	
	private IEnumerator HackPause (float pauseTime) {
		
		Time.timeScale			= 1e-06f;
		ScreenLogger.get.Message ("Pause: true");
		float pauseEndTime 		= Time.realtimeSinceStartup + pauseTime;
		while (Time.realtimeSinceStartup < pauseEndTime) {
			yield return 0;
		}
		Time.timeScale			= 1;
		ScreenLogger.get.Message ("Pause: false");
	}

	public void ButtonVolumeOnClick () {

		AppSettings.SoundEnabled = !AppSettings.SoundEnabled;
		
		ApplySpritesVolume ();
	}

	private void ApplySpritesVolume () {

		if (AppSettings.SoundEnabled == true) {

			UIGame.get.ButtonVolume.normalSprite	= "Sound";
			UIGame.get.ButtonVolume.hoverSprite		= "Sound";

			UIGame.get.ButtonVolume.pressedSprite	= "Sound_tap";
			UIGame.get.ButtonVolume.disabledSprite	= "Sound_tap";
	
		} else {
		
			UIGame.get.ButtonVolume.normalSprite	= "mute_butt";
			UIGame.get.ButtonVolume.hoverSprite		= "mute_butt";

			UIGame.get.ButtonVolume.pressedSprite	= "mute_butt_tap";
			UIGame.get.ButtonVolume.disabledSprite	= "mute_butt_tap";
		}
	}

	public void ButtonPauseOnClick () {
		
		if ((State == State.Countdown) | (AppSettings.IsMultiplayer == true) | (CameraOrientation.get.IsChanging == true))
			return;

		EveryplayController.get.Pause();
		Plugins.get.ShowMoPubGameBanner();
		
		StopGameplay ();
		UIGame.get.ShowPausePanels ();
	}
	
	public void ButtonResumeOnClick () {
		
		UIGame.get.HidePausePanels ();
		Plugins.get.HideMoPubBanner ();

		StartGameplay ();

		EveryplayController.get.Resume();
	}
	
	public void ButtonMainMenuOnClick () {

		EveryplayController.get.Resume ();
		EveryplayController.get.Stop();


		Application.LoadLevel ("Menu");
	}

	public void OnOrientationChanged (ScreenOrientation orientation) {
		
		int manualHeight	= 900;

		if ((orientation == ScreenOrientation.LandscapeRight) ||
			(orientation == ScreenOrientation.LandscapeLeft) ||
			(orientation == ScreenOrientation.Landscape)) {
			
			manualHeight	= 650;
			
		} else if ((orientation == ScreenOrientation.PortraitUpsideDown) ||
		           (orientation == ScreenOrientation.Portrait)) {
			
			manualHeight	= 900;
		}
	}
	
	private void StopGameplay () {
		
		if ((State == State.Pause) || (State == State.Gameover))
			return;

		if (State != State.Countdown) {

			State	= State.Pause;
		}

		puckVelocity	= PuckTest.get.rigidbody.velocity;
		puckPosition	= PuckTest.get.rigidbody.position;

		PuckTest.get.rigidbody.velocity	= Vector3.zero;
		
		PlayerTest.get.target	= PlayerTest.get.rigidbody.position;
	}
	
	private void StartGameplay () {

		if (((State == State.Pause) && (UIGame.get.PanelPauseEnabled == true)) || 
			(State == State.Gameover))
			return;

		PuckTest.get.rigidbody.velocity	= puckVelocity;
		PuckTest.get.rigidbody.position	= puckPosition;

		if (State != State.Countdown) {

			State	= State.Playtime;
		}
	}

	private void OnApplicationQuit () {
		
		LeaveTournament ();
		EveryplayController.get.Stop ();
		
		PlayerPrefs.DeleteKey ("AirHockeySelectedBet");
		PlayerPrefs.Save ();
	}
	
	public void WatchReplay () {
		EveryplayController.get.Play();
	}
}
