/*
 * Tracks the device's screen orientation and moves the main camera to a matching pose. Update
 * copies Screen.orientation into Ori each frame. On a real change the setter records the previous
 * value and raises OnOrientationChanged, to which Awake has attached ChangeCameraPosition. That
 * handler snaps the camera when no earlier orientation is recorded; otherwise it starts the
 * MoveCamera coroutine, which raises OnCameraMoveStart and OnCameraMoveEnd around a glide and sets
 * IsChanging meanwhile. Awake must run before Start, which raises the event once.
 */
using UnityEngine;
using System.Collections;

public class CameraOrientation : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake to the latest instance.
	/// </summary>
	public static CameraOrientation @get;
	public VoidEvent OnCameraMoveStart;
	public VoidEvent OnCameraMoveEnd;
	public OrientationEvent OnOrientationChanged;
	/// <summary>
	/// Starts as Portrait. prevOri starts at the enum default, Unknown, which ChangeCameraPosition
	/// takes as the cue to snap rather than glide.
	/// </summary>
	private ScreenOrientation ori = ScreenOrientation.Portrait;
	private ScreenOrientation prevOri;
	public ScreenOrientation Ori
	{
		get { return ori; }
		set 
		{ 
			if(value != ori) 
			{ 
				if(Plugins.@get != null) OnOrientationChanged += Plugins.@get.OnOrientationChanged;

				// prevOri must be saved before ori changes, since the handler reads it to pick the
				// glide path.
				prevOri = ori;	
				ori = value; 

				if(OnOrientationChanged != null) OnOrientationChanged(ori);
			} 
		}
	}

	/// <summary>
	/// Start poses that MoveCamera glides from; the left and right portrait pair mirror each other
	/// across x.
	/// </summary>
	private Vector3 landscapePositionStart = new Vector3(0.0f, 85.0f, -35.0f);
	private Vector3 landscapeRotationStart = new Vector3(73.0f, 0.0f, -90.0f);

	private Vector3 portraitLeftPositionStart = new Vector3(-60.0f, 133.0f, 0.0f);
	private Vector3 portraitLeftRotationStart = new Vector3(66.7f, 90.0f, 90.0f);

	private Vector3 portraitRightPositionStart = new Vector3(60.0f, 133.0f, 0.0f);
	private Vector3 portraitRightRotationStart = new Vector3(66.7f, -90.0f, -90.0f);

	/// <summary>
	/// End poses for each orientation; the snap path uses them directly.
	/// </summary>
	private Vector3 landscapePosition = new Vector3(-39.0f, 80.0f, 0.0f);
	private Vector3 landscapeRotation = new Vector3(66.7f, 90.0f, 0.0f);
	private Vector3 portraitPosition = new Vector3 (0.0f, 128.0f, -63.0f);
	private Vector3 portraitRotation = new Vector3(66.7f, 0.0f, 0.0f);

	private int frames = 15;

	private void Awake() 
	{	
		@get = this;
		Camera.main.fieldOfView = 40.0f;

		OnOrientationChanged += ChangeCameraPosition;
	}

	private void Start() 
	{
		// Raises the event for the initial Portrait value, not the device's. If the device is in
		// landscape, the next Update's setter fires again with prevOri Portrait, and the camera
		// glides over.
		OnOrientationChanged(Ori);
	}

	private void Update()
	{
		// Assigning every frame is cheap because the setter acts only when the value differs.
		Ori = Screen.orientation;
	}

	private void OnLevelWasLoaded()
	{		
	}

	private void ChangeCameraPosition(ScreenOrientation orientation)
	{
		// Halts any running MoveCamera so only one glide drives the camera.
		StopAllCoroutines();

		// With no earlier orientation recorded, as on the call from Start, the camera jumps
		// straight to the end pose and no move events fire.
		if(prevOri == ScreenOrientation.Unknown)
		{
			if(orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown)
			{
				Camera.main.transform.localPosition = portraitPosition;
				Camera.main.transform.localEulerAngles = portraitRotation;
			}
			else if(orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
			{
				Camera.main.transform.localPosition = landscapePosition;
				Camera.main.transform.localEulerAngles = landscapeRotation;
			}	
		}
		else
		{
			// Start pose for the glide; MoveCamera sets its own start again. Every pair below
			// starts a move, a turn within portrait or within landscape too, so a move that this
			// change stopped is always followed by one that ends.
			if(orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown)
			{
				Camera.main.transform.localPosition = portraitRightPositionStart;
				Camera.main.transform.localEulerAngles = portraitRightRotationStart;
			}
			else if(orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
			{
				Camera.main.transform.localPosition = landscapePositionStart;
				Camera.main.transform.localEulerAngles = landscapeRotationStart;			
			}	

			// For a portrait target, the glide starts at the left pose coming from LandscapeLeft,
			// and at the right pose coming from LandscapeRight or the other portrait. Every
			// landscape target uses the same start pose whatever it came from.
			if(orientation == ScreenOrientation.Portrait && prevOri == ScreenOrientation.LandscapeLeft)
			{
				StartCoroutine(MoveCamera(portraitLeftPositionStart, portraitPosition, portraitLeftRotationStart, portraitRotation));
			}
			if(orientation == ScreenOrientation.Portrait && (prevOri == ScreenOrientation.LandscapeRight || prevOri == ScreenOrientation.PortraitUpsideDown))
			{
				StartCoroutine(MoveCamera(portraitRightPositionStart, portraitPosition, portraitRightRotationStart, portraitRotation));
			}
			if(orientation == ScreenOrientation.PortraitUpsideDown && prevOri == ScreenOrientation.LandscapeLeft)
			{
				StartCoroutine(MoveCamera(portraitLeftPositionStart, portraitPosition, portraitLeftRotationStart, portraitRotation));
			}
			if(orientation == ScreenOrientation.PortraitUpsideDown && (prevOri == ScreenOrientation.LandscapeRight || prevOri == ScreenOrientation.Portrait))
			{
				StartCoroutine(MoveCamera(portraitRightPositionStart, portraitPosition, portraitRightRotationStart, portraitRotation));
			}
			if(orientation == ScreenOrientation.LandscapeLeft && (prevOri == ScreenOrientation.Portrait || prevOri == ScreenOrientation.LandscapeRight))
			{
				StartCoroutine(MoveCamera(landscapePositionStart, landscapePosition, landscapeRotationStart, landscapeRotation));
			}
			if(orientation == ScreenOrientation.LandscapeLeft && prevOri == ScreenOrientation.PortraitUpsideDown)
			{
				StartCoroutine(MoveCamera(landscapePositionStart, landscapePosition, landscapeRotationStart, landscapeRotation));
			}
			if(orientation == ScreenOrientation.LandscapeRight && (prevOri == ScreenOrientation.Portrait || prevOri == ScreenOrientation.LandscapeLeft))
			{
				StartCoroutine(MoveCamera(landscapePositionStart, landscapePosition, landscapeRotationStart, landscapeRotation));
			}
			if(orientation == ScreenOrientation.LandscapeRight && prevOri == ScreenOrientation.PortraitUpsideDown)
			{
				StartCoroutine(MoveCamera(landscapePositionStart, landscapePosition, landscapeRotationStart, landscapeRotation));
			}
		}
	}

	public bool IsChanging = false;
	/// <summary>
	/// Eases by lerping the current pose toward the end with a growing factor. lerp adds 0.2 *
	/// deltaTime per frame, about 0.0033 at 60 fps, and each frame covers that fraction of the
	/// remaining gap, so the glide speeds up as it goes.
	/// </summary>
	private IEnumerator MoveCamera(Vector3 startPosition, Vector3 endPosition, Vector3 startRotation, Vector3 endRotation)
	{	
		IsChanging = true;
		if(OnCameraMoveStart != null) OnCameraMoveStart();

		float lerp = 0.0f;
		float speed = 0.2f;

		Transform camera = Camera.main.transform;
		camera.localPosition = startPosition;
		camera.localEulerAngles = startRotation;

		// Runs until the camera is within 0.1 units of the end position; rotation is not tested
		// here and is set exactly after the loop.
		while(Vector3.Distance(camera.localPosition, endPosition) > 0.1f)
		{	
			// A mismatch means the screen turned and Ori has not caught up; the else branch then
			// finishes the pose at once instead of easing.
			if(Ori == Screen.orientation)
			{
				lerp += Time.deltaTime * speed;
				camera.localPosition = Vector3.Lerp(camera.localPosition, endPosition, lerp);
				camera.localEulerAngles = new Vector3(	Mathf.LerpAngle(camera.localEulerAngles.x, endRotation.x, lerp),
														Mathf.LerpAngle(camera.localEulerAngles.y, endRotation.y, lerp),
														Mathf.LerpAngle(camera.localEulerAngles.z, endRotation.z, lerp));
			}
			else
			{
				lerp = 1.0f;
				camera.localPosition = Vector3.Lerp(camera.localPosition, endPosition, lerp);
				camera.localEulerAngles = new Vector3(	Mathf.LerpAngle(camera.localEulerAngles.x, endRotation.x, lerp),
														Mathf.LerpAngle(camera.localEulerAngles.y, endRotation.y, lerp),
														Mathf.LerpAngle(camera.localEulerAngles.z, endRotation.z, lerp));
				break;
			}	

			yield return null;
		}

		// Sets the exact final pose, since the loop can stop up to 0.1 units short.
		camera.localPosition = endPosition;
		camera.localEulerAngles = endRotation;

		if(OnCameraMoveEnd != null) OnCameraMoveEnd();
		// Cleared after the end event, so OnCameraMoveEnd handlers still see IsChanging true.
		IsChanging = false;
	}
}
