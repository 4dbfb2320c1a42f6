/*
 * Runs the menu's bet-selection panel. When the panel opens, it highlights the stored bet. A click
 * on a bet button highlights that button and copies its label into the shared bet label. On Play,
 * the label is parsed into a difficulty, and the selected table's scene loads if the player's
 * money covers it. Orientation events from CameraOrientation switch the scroll panel between a
 * scrollable, auto-centring portrait layout and a fixed landscape layout. The static get field
 * holds the last instance that ran Awake.
 */
using UnityEngine;
using System.Linq;

public class Bets : MonoBehaviour
{
	public static Bets get;

	void Awake()
	{
		get = this;
		CameraOrientation.get.OnOrientationChanged += OnOrientationChanged;
	}

	void Start()
	{
		// Any clip movement of the scroll panel removes the centring callback, so
		// CenterOnActiveBetIfNotCentered stops pulling the view back once the panel moves.
		UIMenu.get.PanelBetsScroll.onClipMove = CenterOnChildEventClear;
	}

	public void Initialize()
	{
		// GetPreviousBetButton matches AppSettings.SelectedBet against button names, so a button
		// with that name must exist. Passing true installs the re-centring callback in portrait.
		OnBetButtonClick(GetPreviousBetButton(), true);
		// The bets panel is open: the banner moves to its place there, as ButtonBackOnClick moves
		// it back.
		Plugins.get.ShowMoPubBetsBanner();
		AppSettings.Menu = false;
	}

	void CenterOnChildEventClear(UIPanel panel = null)
	{
		UIMenu.get.CenterOnChildBets.onCenter = null;
	}

	public void ButtonScrollOnClick()
	{
		CenterOnChildEventClear(null);
		// The direction comes only from the clicked button's name: any name containing "Left"
		// steps back, and every other name steps forward.
		bool isLeftButton = UIButton.current.name.Contains("Left");
		var activeBet = UIMenu.get.CenterOnChildBets.centeredObject;
		int activeBetIndex = UIMenu.get.ButtonsBets.IndexOf(activeBet.GetComponent<UIButton>());
		// The index checks keep the step inside ButtonsBets. At index 0 a Left click does nothing,
		// and at the last index a Right click does nothing.
		if (isLeftButton && activeBetIndex > 0)
		{
			UIMenu.get.CenterOnChildBets.CenterOn(UIMenu.get.ButtonsBets[activeBetIndex - 1].transform);
		}
		else if (!isLeftButton && activeBetIndex < UIMenu.get.ButtonsBets.Count - 1)
		{
			UIMenu.get.CenterOnChildBets.CenterOn(UIMenu.get.ButtonsBets[activeBetIndex + 1].transform);
		}
	}

	public void ButtonBackOnClick()
	{
		UIMenu.get.HideBetsPanel();
		Plugins.get.ShowMoPubMenuBanner();
		AppSettings.Menu = true;
	}

	public void ButtonPlayOnClick()
	{
		// The label holds "FREE" or a number copied from the chosen bet button. That same number
		// is both the stake compared with Money and the Difficulties value.
		string text = UIMenu.get.LabelBet.text;
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		int value;
		if (text == "FREE")
		{
			value = 0;
		}
		else if (!int.TryParse(text, out value))
		{
			return;
		}
		
		// Difficulty is stored before the money check, so it changes even when the level does not
		// load. For example, "FREE" gives (Difficulties)0.
		AppSettings.Difficulty = (Difficulties)value;
		
		// This method only compares Money; it does not deduct the stake.
		if (AppSettings.Money >= value)
		{
			Plugins.get.HideMoPubBanner();
			Application.LoadLevel(AppSettings.SelectedTable.ToString());
		}
		else
		{
			StartCoroutine(UIMenu.get.ShowNoMoney());
		}
	}

	public void ButtonBetOnClick()
	{
		OnBetButtonClick(UIButton.current, false);
	}

	/// <summary>
	/// SelectedBet stores the button's name, which GetPreviousBetButton later matches. In portrait,
	/// the first call replaces onCenter with the re-centring callback, and later calls remove that
	/// callback so the clicked button simply gets centred. Landscape skips centring because
	/// Landscape disables CenterOnChildBets.
	/// </summary>
	void OnBetButtonClick(UIButton btn, bool firstTime = false)
	{
		AppSettings.SelectedBet = btn.name;
		SelectBetButton(btn);
		UIMenu.get.LabelBet.text = btn.transform.FindChild("Label").GetComponent<UILabel>().text;

		if (CameraOrientation.get.Ori == ScreenOrientation.Portrait
				| CameraOrientation.get.Ori == ScreenOrientation.PortraitUpsideDown)
		{
			if (firstTime)
			{
				UIMenu.get.CenterOnChildBets.onCenter = CenterOnActiveBetIfNotCentered;
			}
			else
			{
				UIMenu.get.CenterOnChildBets.onCenter -= CenterOnActiveBetIfNotCentered;
			}

			UIMenu.get.CenterOnChildBets.CenterOn(btn.transform);
		}
	}

	/// <summary>
	/// Installed as the onCenter callback when the panel opens. Whenever another button ends up
	/// centred, it pulls the view back to the stored bet.
	/// </summary>
	public void CenterOnActiveBetIfNotCentered(GameObject obj)
	{
		var activeBet = GetPreviousBetButton();
		if (activeBet.gameObject != UIMenu.get.CenterOnChildBets.centeredObject)
		{
			UIMenu.get.CenterOnChildBets.CenterOn(activeBet.transform);
		}
	}

	UIButton GetPreviousBetButton()
	{
		return UIMenu.get.ButtonsBets.FirstOrDefault(x => x.name == AppSettings.SelectedBet);
	}
	
	public void ButtonOkOnClick()
	{
		UIMenu.get.HideNoMoney();
	}

	/// <summary>
	/// Each button needs children named "Label" and "Sprite". The chosen one gets the active
	/// sprite, font size 26 and a 1.1 scale; all others are reset to inactive, 24 and scale 1.
	/// </summary>
	void SelectBetButton(UIButton button)
	{
		int index = UIMenu.get.ButtonsBets.IndexOf(button);

		foreach (var item in UIMenu.get.ButtonsBets)
		{
			if (item == button)
			{
				item.normalSprite = "bet_plain_active";
				item.transform.FindChild("Label").GetComponent<UILabel>().fontSize = 26;
				item.transform.FindChild("Sprite").localScale = new Vector3(1.1f, 1.1f, 1.1f);
			}
			else
			{
				item.normalSprite = "bet_plain_inactive";
				item.transform.FindChild("Label").GetComponent<UILabel>().fontSize = 24;
				item.transform.FindChild("Sprite").localScale = Vector3.one;
			}
		}
	}

	public void OnOrientationChanged(ScreenOrientation orientation)
	{
		// Orientations not matched below, such as face-up, keep this 1000 width. Portrait narrows
		// the clip to 470. The height stays 200 in every case.
		float panel_size = 1000.0f; // large enough to be outside of viewport

		if (orientation == ScreenOrientation.LandscapeLeft
				| orientation == ScreenOrientation.LandscapeLeft
				| orientation == ScreenOrientation.LandscapeRight)
		{
			Landscape();
		}
		else if (orientation == ScreenOrientation.Portrait | orientation == ScreenOrientation.PortraitUpsideDown)
		{
			panel_size = 470.0f;
			Portrait();
		}

		if (panel_size == 0.0f)
		{
			return;
		}
		
		UIMenu.get.PanelBetsScroll.baseClipRegion = new Vector4(0.0f, 0.0f, panel_size, 200.0f);
	}

	void Landscape()
	{
		UIMenu.get.PanelBetsScroll.GetComponent<UIScrollView>().enabled = false;

		// The SpringPanel component may be absent, so it is only disabled when found; disabling it
		// stops a running spring from moving the panel.
		if (UIMenu.get.PanelBetsScroll.GetComponent<SpringPanel>())
		{
			UIMenu.get.PanelBetsScroll.GetComponent<SpringPanel>().enabled = false;
		}

		UIMenu.get.ButtonBetsScrollLeft.gameObject.SetActive(false);
		UIMenu.get.ButtonBetsScrollRight.gameObject.SetActive(false);
		UIMenu.get.CenterOnChildBets.enabled = false;
		// The panel position and the clip offset move by 337 in opposite directions; changing one
		// without the other shifts what is visible.
		UIMenu.get.PanelBetsScroll.transform.localPosition = new Vector3(-337.0f, 0.0f, 0.0f);
		UIMenu.get.PanelBetsScroll.clipOffset = new Vector2(337.0f, 0.0f);
	}

	/// <summary>
	/// Re-enables the scroll buttons, centring and scroll view. Position, clip offset and
	/// SpringPanel are left as Landscape set them.
	/// </summary>
	void Portrait()
	{
		UIMenu.get.ButtonBetsScrollLeft.gameObject.SetActive(true);
		UIMenu.get.ButtonBetsScrollRight.gameObject.SetActive(true);
		UIMenu.get.CenterOnChildBets.enabled = true;
		UIMenu.get.PanelBetsScroll.GetComponent<UIScrollView>().enabled = true;
	}
}
