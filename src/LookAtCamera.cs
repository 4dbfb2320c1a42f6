/*
 * Each frame, sets this object's y rotation from the camera's position in the x-z plane, keeping
 * the x and z rotation.
 */
using UnityEngine;

public class LookAtCamera : CachedComponent
{
	public Camera Camera;
	public float Error;
	
	private Transform cameraTransform;
	
	void Start() 
	{
		cameraTransform = Camera.transform;
	}
	
	public float angleY = 0.0f;
	void Update()
	{
		angleY = Mathf.Atan2(cachedTransform.position.z - cameraTransform.position.z, cachedTransform.position.x - cameraTransform.position.x) * Mathf.Rad2Deg;
		// Negated because Atan2 measures counterclockwise from +x; Error adds a fixed offset in
		// degrees.
		angleY = -angleY + Error;
		
		cachedTransform.localEulerAngles = new Vector3(cachedTransform.localEulerAngles.x, angleY, cachedTransform.localEulerAngles.z);
	}	
}
