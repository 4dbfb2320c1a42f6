/*
 * Coroutines that animate UI: fading UIPanel alpha in or out, and easing an object's local
 * position or scale toward a target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFader : MonoBehaviour {

	public IEnumerator ShowPanelOpacity(List<UIPanel> panels, bool show)
	{
		float startAlpha;
		float endAlpha;
		
		float lerp = 0.0f;
		var speed = 2.5f;
		
		// Panels are activated first so the fade-in shows; on hide they are deactivated only after
		// alpha reaches 0.
		if (show)
		{
			startAlpha = 0.0f;
			endAlpha = 1.0f;
			
			foreach (UIPanel panel in panels)
			{
				panel.gameObject.SetActive(true);
			}
		}
		else
		{
			startAlpha = 1.0f;
			endAlpha = 0.0f;
		}
		
		while(lerp < 1.0f)
		{			
			// About 0.4 s at speed 2.5; the clamp makes the final frame set endAlpha exactly.
			lerp += Time.deltaTime * speed;
			lerp = Mathf.Clamp(lerp, 0.0f, 1.0f);
			
			foreach (UIPanel panel in panels)
			{
				panel.alpha = Mathf.Lerp(startAlpha, endAlpha , lerp);
			}
			
			yield return null;
		}	
		
		if (!show)
		{
			foreach (UIPanel panel in panels)
			{
				panel.gameObject.SetActive(false);
			}
		}
	}
	
	public IEnumerator ShowPanelOpacity(UIPanel panel, bool show)
	{
		List<UIPanel> panels = new List<UIPanel>();
		panels.Add(panel);
		
		// The fade runs as its own coroutine on this component, so yielding on this one waits one
		// frame, not the whole fade.
		StartCoroutine(ShowPanelOpacity(panels, show));
		
		yield return null;
	}
	
	public IEnumerator ShowPanelPosition(GameObject obj, Vector3 start, Vector3 end)
	{			
		float lerp = 0.0f;
		var speed = 0.4f;
		
		Transform objTransform = obj.transform;
		
		objTransform.localPosition = start;
		
		while(lerp < 1)
		{			
			lerp += Time.deltaTime * speed;
			lerp = Mathf.Clamp(lerp, 0.0f, 1.0f);
			
			// Lerping from the current position gives an ease-out; when lerp reaches 1 the object
			// lands exactly on end.
			objTransform.localPosition = Vector3.Lerp(objTransform.localPosition, end, lerp);
			
			yield return null;
		}		
	}
	
	public IEnumerator FadeScale(GameObject obj, Vector3 start, Vector3 end)
	{
		float lerp = 0;
		var speed = 0.4f;
		
		Transform objTransform = obj.transform;
		
		objTransform.localScale = start;
		
		while(lerp < 1)
		{			
			lerp += Time.deltaTime * speed;
			
			// The unclamped lerp may pass 1, but Vector3.Lerp clamps t, so the last frame still
			// lands on end.
			objTransform.localScale = Vector3.Lerp(objTransform.localScale, end, lerp);
			yield return null;
		}		
	}	
}
