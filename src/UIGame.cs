/*
 * Drives the in-game HUD: it slides the gameplay panels in and out by the name of their parent
 * anchor, fades the pause and results panel lists, and plays the pause button animations. The
 * static field holds the instance set in Awake so other code can reach it. The pause and results
 * methods first stop every coroutine on this component and then start new slide and fade
 * coroutines, so a newer transition replaces one still running. DefaultState resets all three
 * panel lists at once, without animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGame : UIFader
{
	/// <summary>
	/// Set to this component in Awake, so it holds the last UIGame to wake and is null before any
	/// has.
	/// </summary>
	public static UIGame get;
	
	public UICamera NGUICamera;
	public UIRoot Root;
	
	public UIButton ButtonVolume;
	
	public UIButton ButtonPause;
	
	public UIButton ButtonResume;
	public UIButton ButtonMainMenu;
	public UIButton ButtonShare;
	public UIButton ButtonMainMenuResults;
	
	public UILabel LabelTime;
	public UILabel LabelScoreP1, LabelScoreP2;
	public UILabel LabelResultsScore, LabelResultsMoney, LabelResultsWinLoose;
	
	public UISprite SpriteMainMenuShadow;
	public UISprite SpriteResumeShadow;
	
	public UILabel LabelCountdown;
	
	public List<UIPanel> PanelsGameplay;
	
	public List<UIPanel> PanelsPause;
	
	public List<UIPanel> PanelsResults;
	public UIButton ButtonReplay;
	
	/// <summary>
	/// True between ShowPausePanels and HidePausePanels; it is set here but not read anywhere in
	/// this class.
	/// </summary>
	public bool PanelPauseEnabled;
	
	void Awake()
	{
		UIGame.get = this;
	}
	
	/// <summary>
	/// Each panel is matched by the name of its parent, and a panel under any other anchor is left
	/// as it is. Top anchors get (0,72,0) then (0,0,0), and AnchorRight gets (100,66.5,0) then
	/// (0,66.5,0).
	/// </summary>
	public void ShowGameplayPanels()
	{
		foreach(UIPanel panel in PanelsGameplay)
		{
			switch(panel.transform.parent.name)
			{				
			case "AnchorTopLeft":
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(0f, 72f, 0f), new Vector3(0f, 0f, 0f)));
				break;
				case "AnchorTop":
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(0f, 72f, 0f), new Vector3(0f, 0f, 0f)));
				break;
				case "AnchorTopRight":
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(0f, 72f, 0f), new Vector3(0f, 0f, 0f)));
				break;
				case "AnchorRight":
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(100f, 66.5f, 0f), new Vector3(0f, 66.5f, 0f)));
				break;
			}
		}		
	}
	
	/// <summary>
	/// Passes the same position pairs as ShowGameplayPanels in swapped order, so each panel ends
	/// where the show call starts it; a top panel, for example, gets (0,0,0) then (0,72,0).
	/// </summary>
	public void HideGameplayPanels()
	{
		foreach(UIPanel panel in PanelsGameplay)
		{
			switch(panel.transform.parent.name)
			{
			case "AnchorTopLeft":
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(0f, 0f, 0f), new Vector3(0f, 72f, 0f)));
				break;
			case "AnchorTop":
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(0f, 0f, 0f), new Vector3(0f, 72f, 0f)));
				break;
			case "AnchorTopRight":
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(0f, 0f, 0f), new Vector3(0f, 72f, 0f)));
				break;
			case "AnchorRight":
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(0f, 66.5f, 0f), new Vector3(100f, 66.5f, 0f)));
				break;
			}
		}		
	}
	
	public void ShowPausePanels()
	{
		PanelPauseEnabled = true;
		// The pause buttons' colliders take input only while the pause panels are up, and
		// HidePausePanels turns them off again.
		ButtonMainMenu.collider.enabled = ButtonResume.collider.enabled = true;
		// Stopping every coroutine here halts any slide or fade still running, so the new ones do
		// not compete with an older one over the same panel.
		StopAllCoroutines();
		HideGameplayPanels();
		StartCoroutine(ShowPanelOpacity(PanelsPause, true));
		StartCoroutine(FadeInPauseButtons());
	}
	
	public void HidePausePanels()
	{
		PanelPauseEnabled = false;
		ButtonMainMenu.collider.enabled = ButtonResume.collider.enabled = false;
		StopAllCoroutines();
		ShowGameplayPanels();
		StartCoroutine(ShowPanelOpacity(PanelsPause, false));
		
		List<GameObject> animatedObjects = new List<GameObject>();
		List<GameObject> animatedObjectsReversed = new List<GameObject>();
		
		foreach(GameObject animatedObject in animatedObjects)
		{
			animatedObjectsReversed.Add(animatedObject);
		}
	}
	
	public void ShowResultsPanels()
	{
		StopAllCoroutines();
		HideGameplayPanels();
		// The pause button's collider is turned off while the results show, and nothing in this
		// class turns it back on.
		ButtonPause.GetComponent<BoxCollider>().enabled = false;
		
		foreach(UIPanel panel in PanelsResults)
		{
			switch(panel.transform.parent.name)
			{
			// A centre panel is wrapped in a one-item list because ShowPanelOpacity is called here
			// with a list of panels.
			case "AnchorCenter":
				List<UIPanel> uiPanels = new List<UIPanel>();
				uiPanels.Add(panel);
				StartCoroutine(ShowPanelOpacity(uiPanels, true));
				break;
			case "AnchorLeft":
				// Side panels are made active and fully opaque at once and then only slid in: the
				// left one from x = -250 and the right one from x = 250, both to zero.
				panel.gameObject.SetActive(true);
				panel.alpha = 1f;
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(-250f, 0f, 0f), Vector3.zero));
				break;
			case "AnchorRight":
				panel.gameObject.SetActive(true);
				panel.alpha = 1f;
				StartCoroutine(ShowPanelPosition(panel.gameObject, new Vector3(250f, 0f, 0f), Vector3.zero));
				break;
			}
		}
	}
	
	/// <summary>
	/// Places both shadows and sets both buttons to -90 degrees on X before any wait, so they hold
	/// that pose while the pause fade begins. The main menu button animation plays after 0.2 s and
	/// the resume button's 0.1 s later.
	/// </summary>
	private IEnumerator FadeInPauseButtons()
	{
		SpriteResumeShadow.transform.localPosition = new Vector3(0f, -73f, 0f);
		SpriteMainMenuShadow.transform.localPosition = new Vector3(0f, 18f, 0f);
		ButtonResume.transform.localEulerAngles = ButtonMainMenu.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
		yield return new WaitForSeconds(0.2f);
		
		ButtonMainMenu.animation.Play(ButtonMainMenu.animation.clip.name);
		yield return new WaitForSeconds(0.1f);
		
		ButtonResume.animation.Play(ButtonMainMenu.animation.clip.name);
	}
	
	/// <summary>
	/// Snaps every panel with no animation: gameplay panels become visible and opaque, while pause
	/// and results panels become transparent and inactive.
	/// </summary>
	public void DefaultState()
	{
		foreach(UIPanel panel in PanelsGameplay)
		{
			panel.alpha = 1f;
			panel.gameObject.SetActive(true);
		}
		
		foreach(UIPanel panel in PanelsPause)
		{
			panel.alpha = 0f;
			panel.gameObject.SetActive(false);
		}
		
		foreach(UIPanel panel in PanelsResults)
		{
			panel.alpha = 0f;
			panel.gameObject.SetActive(false);
		}
	}
}
