/*
 * Keeps one ad and analytics controller alive across scene loads, and places a single banner (id
 * 0) to suit the loaded scene. On Start it rolls a random number to choose one of three
 * interstitial paths. It also starts the tournament service and loads the selected table when a
 * tournament begins. On the first menu load it creates the banner. After each level load or
 * orientation change it waits 0.5 s, recomputes banner positions from UI anchors and moves the
 * banner, or hides it.
 */
using UnityEngine;
using System.Collections;

public class Plugins : MonoBehaviour {

	private static Plugins _instance;
	private Vector2 MoPubBannerMenuPosition;
	private Vector2 MoPubBannerBetsPosition; 

	private string loadedLevelName;

	private Vector3 AnchorBets;
	private Vector3 AnchorMenu;

	/// <summary>
	/// Lazily finds the instance already in the scene and marks it to persist, for callers that run
	/// before Awake.
	/// </summary>
	public static Plugins get
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<Plugins>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
	void Awake () {
		// The first instance keeps itself across loads; any later copy destroys its own object, so
		// one controller survives.
		if(_instance == null){
			_instance = this;
			DontDestroyOnLoad(this);
		}else if(this != _instance){
			Destroy(gameObject); //	Destroy copy of the object
		}
		loadedLevelName = Application.loadedLevelName;
	}
	void Start () {
		// The roll falls between 1 and 30 and picks one of three bands; a roll of 15 lies in the
		// 10–20 band.
		float prob = UnityEngine.Random.Range(1f, 30f);
		if(Helpers.IsInRange(prob, 1, 10)){
			AdMobAndroid.LoadInterstitial();
			Chartboost.StopCB();
		}else if(Helpers.IsInRange(prob, 10, 20)){
			AdBuddizChartboostInterstitialDummy.ShowInterstitial(null);
			Chartboost.StopCB();
		}else if(Helpers.IsInRange(prob, 20, 30)){
			Chartboost.ShowInterstitial();
		}
		ori = CameraOrientation.@get.Ori;
		// The tournament service starts with its key; a tournament it starts loads the table.
		Nextpeer.Init(AppSettings.NextpeerKey);
		NextpeerEvents<NPTournamentStartDataContainer>.DidTournamentStart += OnTournamentStart;
		// Only on the first menu load are anchors read, the analytics session started and the
		// banner created; later placements just reposition it.
		if(loadedLevelName == "Menu" && AppSettings.FirstLoad){
			BetsBannerPosition = UIMenu.@get.MoPubBannerBets.position;
			MenuBannerPosition = UIMenu.@get.MoPubBannerMenu.position;
			Flurry.StartSession(AppSettings.FlurryKey);
			CalculateBannerPosition ();
			MoPub.Init(AppSettings.MoPubAdUnitID, string.Empty, (int)MoPubBannerMenuPosition.x, (int)MoPubBannerMenuPosition.y);
		}
	}
	void OnTournamentStart (NPTournamentStartDataContainer tournament) {
		AppSettings.IsMultiplayer = true;
		Application.LoadLevel(AppSettings.SelectedTable.ToString());
	}
	Vector3 BetsBannerPosition;
	Vector3 MenuBannerPosition;
	// Update is called once per frame
	void Update () {
	}

	void CalculateBannerPosition () {
		Camera cam;
		if(loadedLevelName == "Menu"){
			cam = UIMenu.@get.NGUICamera.camera;
		}else{
			cam = UIGame.@get.NGUICamera.camera;
		}
		AnchorMenu = cam.WorldToScreenPoint(MenuBannerPosition);
		AnchorBets = cam.WorldToScreenPoint(BetsBannerPosition);
		
		Vector3 positionMenu = AnchorMenu;
		float xMenu = Screen.width/2.0f - DisplayMetricsAndroid.PxFromDp(160);
		// Screen points have their origin at the bottom, so y is mirrored about the middle to y' =
		// height − y; with height 800 and y 700, y' = 100.
		float yMenu = positionMenu.y - ((positionMenu.y - Screen.height/2)*2f);
		
		Vector3 positionBets = AnchorBets;
		float xBets = Screen.width/2.0f - DisplayMetricsAndroid.PxFromDp(160);
		float yBets = positionBets.y - ((positionBets.y - Screen.height/2)*2f);
		
		MoPubBannerMenuPosition = new Vector2(xMenu, yMenu);
		MoPubBannerBetsPosition = new Vector2(xBets, yBets);
	}
	ScreenOrientation ori;
	
	public void OnOrientationChanged (ScreenOrientation orientation)
	{
		// The handler unsubscribes itself, so each subscription triggers it once.
		CameraOrientation.@get.OnOrientationChanged -= OnOrientationChanged;
		ori = orientation;
		// Restarting the coroutine means only the latest change acts after the delay.
		StopAllCoroutines();
		StartCoroutine(Wait());
	}
	IEnumerator Wait ()
	{
		yield return new WaitForSeconds(0.5f);
		if(loadedLevelName == "Menu"){
			if(!AppSettings.Menu){
				ShowMoPubBetsBanner();
			}else{
				ShowMoPubMenuBanner();
			}
		}else if(!UIGame.@get.PanelPauseEnabled){
			Debug.Log("HIDE BANNER");
			HideMoPubBanner();
		}else{
			Debug.Log("SHOW BANNER");
			ShowMoPubGameBanner();
		}
	}

	void OnApplicationQuit ()
	{
		Flurry.EndSession();
		Chartboost.StopCB();
		MoPub.DestroyBanner(0);
	}
	
	public void OnApplicationPause(bool state)
	{
		// Pausing ends the sessions and resuming starts them again.
		if (state) {
			Flurry.EndSession();
			Chartboost.StopCB();
		}else{
			Flurry.StartSession(AppSettings.FlurryKey);
			Chartboost.StartCB();
		}
	}

	public void ShowMoPubMenuBanner ()
	{
		CalculateBannerPosition();
		MoPub.Reposition(0, (int)MoPubBannerMenuPosition.x, (int)MoPubBannerMenuPosition.y);
	}

	public void ShowMoPubBetsBanner ()
	{
		CalculateBannerPosition();
		MoPub.Reposition(0, (int)MoPubBannerBetsPosition.x, (int)MoPubBannerBetsPosition.y);
	}

	public void HideMoPubBanner ()
	{
		// Moving the banner to twice the screen size puts it outside the visible area.
		MoPub.Reposition(0, Screen.width * 2, Screen.height * 2);
	}

	public void ShowMoPubGameBanner ()
	{
		CalculateBannerPosition();
		MoPub.Reposition(0, (int)MoPubBannerBetsPosition.x, (int)MoPubBannerBetsPosition.y);
	}
	
	void OnLevelWasLoaded ()
	{
		loadedLevelName =  Application.loadedLevelName;
		OnOrientationChanged(CameraOrientation.@get.Ori);
	}
}
