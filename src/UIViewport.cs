using UnityEngine;

/// <summary>
/// This script is attached to a camera and will have it adjust so that it draws only what's underneath
/// the specified reference point. This works as a great optimization, as well as a conveinent method
/// of making a picture-in-picture effect. Here is how you would set up the reference points:
/// 
/// Camera <-- add UIViewport
///  - Anchors <-- create an empty game object here
///    + Top Left <-- empty game object anchored to the top-left corner, and the camera.
///    + Bottom Right <-- empty game object anchored to the bottom-right corner, and the camera.
/// 
/// Assign the two anchor objects to the viewport script, and you're done!
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Normalized viewport rect. Screen y grows upward, so the bottom-right anchor gives
			// the origin y. Example: tl (100,600), br (500,200) on 1000x800 gives (0.1, 0.25, 0.4,
			// 0.5).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// Scaling by rect height keeps world scale matched to a full-screen camera of size
			// fullSize. A half-height rect gives 0.5.
			float size = fullSize * rect.height;
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
