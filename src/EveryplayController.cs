/*
 * Keeps one persistent object that links Everyplay gameplay recording to the game and to ad
 * events. Awake keeps the first instance across scene loads, destroys later copies and subscribes
 * to Everyplay's events. Start hooks the interstitial open and close events of three ad managers,
 * so a full-screen ad pauses recording and play and its close resumes them. Record, Stop, Pause,
 * Resume and Play wrap Everyplay calls, with Record and Play gated on AppSettings flags.
 */
using UnityEngine;

public class EveryplayController : MonoBehaviour 
{
	private static EveryplayController _instance;
	/// <summary>
	/// Searches the scene when read before any Awake has stored an instance, and marks that object
	/// to survive scene loads.
	/// </summary>
	public static EveryplayController @get 
	{
		get
		{
			if(_instance == null)
			{
				_instance = (EveryplayController)FindObjectOfType(typeof(EveryplayController));
				DontDestroyOnLoad(_instance.gameObject);
			}
			
			return _instance;
		}
	}

	private void Awake()
	{		
		if(_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			if(this != _instance)
			{
				// A duplicate goes without subscribing, so the handlers run once.
				Destroy(this.gameObject);
				return;
			}
		}
		Everyplay.ReadyForRecording += OnReadyForRecording;
		Everyplay.RecordingStarted += OnRecordingStarted;
		Everyplay.RecordingStopped += OnRecordingStopped;
		loadedLevelName = Application.loadedLevelName;
	}

	private void Start()
	{
		if(Everyplay.IsSingleCoreDevice())
		{
			Everyplay.SetLowMemoryDevice(true);
		}

		ChartboostManager.didShowInterstitialEvent += OnCBInterstitialOpened;
		ChartboostManager.didCloseInterstitialEvent += OnCBInterstitialClosed;

		AdMobManager.didAdOpenedEvent += OnInterstitialOpened;
		AdMobManager.didAdClosedEvent += OnInterstitialClosed;

		AdBuddizManager.didShowAd += OnInterstitialOpened;
		AdBuddizManager.didHideAd += OnInterstitialClosed;
	}

	private string loadedLevelName = string.Empty;
	public void OnReadyForRecording(bool state)
	{
		Debug.Log("(Event) Ready for recording: " + state);
		Debug.Log("(Event) Is supported: " + Everyplay.IsSupported());
		Debug.Log("(Event) Is recoring supported: " + Everyplay.IsRecordingSupported());

		// Once true, the flag stays true; a later false event does not clear it, though it still
		// hides the button.
		if(!AppSettings.IsReadyForRecording) AppSettings.IsReadyForRecording = state;

		Debug.Log("ButtonRecGameplay enabled: " + state);
		// The menu's record button follows state only when AppSettings.Menu is set.
		if(AppSettings.Menu) UIMenu.@get.ButtonRecGameplay.gameObject.SetActive(state);
	}

	public void Record()
	{
		if(AppSettings.IsReadyForRecording && AppSettings.IsRecordGameplay)
			Everyplay.StartRecording();
	}
	
	public void Stop()
	{
		if(Everyplay.IsRecording())
		{
			Everyplay.StopRecording();
		}
	}
	
	public void Pause()
	{
		if(Everyplay.IsRecording()) Everyplay.PauseRecording();
	}
	
	public void Resume()
	{
		// Resumes only a paused recording, so a close event with no pause before it leaves
		// Everyplay untouched.
		if(Everyplay.IsPaused()) Everyplay.ResumeRecording();
	}
	
	public void Play()
	{
		if(AppSettings.IsReadyForRecording && AppSettings.IsRecordGameplay)
			Everyplay.PlayLastRecording();
	}

	private void OnRecordingStarted()
	{
		Debug.Log ("OnRecordingStarted");
	}
	
	private void OnRecordingStopped()
	{
		Debug.Log ("OnRecordingStopped");
	}

	/// <summary>
	/// Adapters for Chartboost's string-argument events; the message is ignored.
	/// </summary>
	private void OnCBInterstitialOpened(string message = "")
	{
		OnInterstitialOpened();
	}

	private void OnCBInterstitialClosed(string message = "")
	{
		OnInterstitialClosed();
	}

	/// <summary>
	/// Any full-screen ad pauses recording, and outside the Menu scene also pauses play.
	/// loadedLevelName is read when this wakes and again on every level load.
	/// </summary>
	private void OnInterstitialOpened()
	{
		Debug.Log("OnInterstitialOpened");
		Pause();
		if(loadedLevelName != "Menu") GameplayTest.@get.ButtonPauseOnClick();
	}

	private void OnInterstitialClosed()
	{
		Debug.Log("OnInterstitialClosed");
		Resume();
		if(loadedLevelName != "Menu") GameplayTest.@get.ButtonResumeOnClick();
	}

	private void OnLevelWasLoaded()
	{
		loadedLevelName = Application.loadedLevelName;
	}
}
