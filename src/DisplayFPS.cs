/*
 * Shows frame time and frames per second in the top-left corner, using an exponentially smoothed
 * frame time.
 */
using UnityEngine;

public class DisplayFPS : MonoBehaviour 
{
	private float deltaTime;

	void Update()
	{
	    // Moves 10% toward each new frame time, so a steady 0.02 s settles at 20 ms, 50 fps.
	    deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0.0f, 0.0f, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 75;
		style.normal.textColor = Color.white;
		float msec = deltaTime * 1000f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
