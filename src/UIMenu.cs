/*
 * Runs the main menu screen: the money label, the daily bonus, the no-money and exit windows, the
 * bets panel, the table scroll view and the animated menu buttons. Most show and hide methods
 * start slide or fade coroutines from UIFader. Hide methods usually call StopAllCoroutines first,
 * which halts every coroutine on this component, including ones another show method started. The
 * daily bonus is held in a private field between ShowDailyBonus and HideDailyBonus, and
 * HideDailyBonus is where it is added to AppSettings.Money. Several Show methods are coroutines
 * that the caller must start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMenu : UIFader
{
	/// <summary>
	/// Set in Awake to the last UIMenu to wake.
	/// </summary>
	public static UIMenu get;
	
	public UIRoot Root;
	public UICamera NGUICamera;
	
	public UIPanel PanelTablesScrollView;
	public UIGrid GridTables;
	public UIButton ButtonDefaultTable;
	public List<UIButton> ButtonsTables;
	public UIButton ButtonScrollTablesLeft, ButtonScrollTablesRight;
	
	public UIButton ButtonPlay;
	public UISprite SpritePlayTop, SpritePlayBot;
	public UIButton ButtonMultiplayer;
	public UISprite SpriteMultiplayerTop, SpriteMultiplayerBot;
	public UIButton ButtonAchievements;
	public UISprite SpriteAchievementsTop, SpriteAchievementsBot;
	public UIButton ButtonLeaderboard;
	public UISprite SpriteLeaderboardTop, SpriteLeaderboardBot;
	
	public UIPanel PanelDailyBonus;
	public Transform DailyBonusItems;
	public UIButton ButtonGetBonus;
	
	public UIButton ButtonVolume;
	
	public UIPanel PanelDefaultTopLeft, PAnelDefaultTopRight;
	public Transform PanelDefaultBot;
	public UIPanel PanelDefaultBotLeft;
	public UIPanel PanelDefaultBotRight;
	
	public UILabel LabelMoney;
	
	private string animationFadeInLeft = "SpriteBackgroundFadeInLeft";
	private string animationFadeInRight = "SpriteBackgroundFadeInRight";
	private float buttonsDelay, linesDelayOne, linesDelayTwo;
	/// <summary>
	/// Bonus amount waiting to be paid out. ShowDailyBonus sets it, and HideDailyBonus adds it to
	/// AppSettings.Money and zeroes it, so a second hide call pays nothing.
	/// </summary>
	private int money;
	
	public UIPanel PanelBets;
	public UILabel LabelBet;
	
	public UIPanel PanelBetsScroll;
	public UICenterOnChild CenterOnChildBets;
	public UIButton ButtonBetsScrollLeft, ButtonBetsScrollRight;
	public List<UIButton> ButtonsBets;
	public List<UILabel> LabelsBets;
	public List<UISprite> SpritesBets;
	
	public UIButton ButtonBetsBack;
	public UIButton ButtonBetsPlay;
	
	public UIPanel PanelBetsLeft, PanelBetsRight;
	public SpringPanel SpringPanelBets;
	
	public UIPanel PanelNoMoney;
	public UIButton ButtonNoMoneyOk;
	public UIButton ButtonNoMoneyBuy;
	
	public UIPanel PanelExit;
	public UIButton ButtonExitYes;
	public UIButton ButtonExitNo;
	
	public Transform MoPubBannerMenu;
	public Transform MoPubBannerBets;
	
	public UIButton ButtonRecGameplay;
	
	void Awake()
	{
		UIMenu.get = this;
	}

	void Start()
	{
		// The bonus panel and its button collider are hidden at start, so the button can't be
		// pressed before ShowDailyBonus turns it on.
		PanelDailyBonus.gameObject.SetActive(false);
		PanelDailyBonus.alpha = 0f;
		ButtonGetBonus.collider.enabled = false;
		
		// The balance is shown now and after every change of the money.
		AppSettings.OnMoneyAmountChanged += ShowMoney;
		ShowMoney();
	}
	
	void ShowMoney()
	{
		// Reads AppSettings.Money on each call rather than keeping a copy, so the label matches
		// the balance after every change event.
		LabelMoney.text = AppSettings.Money.ToString();
	}
	
	public void InitializeMenu()
	{
		StopAllCoroutines();
		ShowMenuButtons();
	}
	
	/// <summary>
	/// Must be started with StartCoroutine. After a one-second wait it stores the bonus, hides
	/// every item background and shows the panel. After 0.3 s more it re-enables only the item
	/// whose name equals the bonus as text and plays that item's animation; bonus 100, for example,
	/// picks the child named "100", and if no child matches, no background is shown.
	/// </summary>
	public IEnumerator ShowDailyBonus(int bonus)
	{
		yield return new WaitForSeconds(1f);
		
		money = bonus;
		
		ButtonGetBonus.collider.enabled = true;
		
		foreach(Transform item in DailyBonusItems)
		{
			item.Find("Background").gameObject.SetActive(false);
		}
		
		// The button is put in its -90 degree X pose here and animates in 0.3 s after the matching
		// item.
		ButtonGetBonus.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
		
		PanelDailyBonus.gameObject.SetActive(true);
		StartCoroutine(ShowPanelOpacity(PanelDailyBonus, true));
		
		yield return new WaitForSeconds(0.3f);
		
		foreach(Transform item in DailyBonusItems)
		{
			if(item.name == bonus.ToString())
			{
				GameObject background = item.Find("Background").gameObject;
				background.SetActive(true);
				background.animation.Play(background.animation.clip.name);
			}
			else
			{
				item.Find("Background").gameObject.SetActive(false);
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		
		ButtonGetBonus.gameObject.animation.Play();
	}
	
	public void HideDailyBonus()
	{
		// The payout and reset happen before StopAllCoroutines. If a ShowDailyBonus on this
		// component is stopped before it stores the bonus, money still holds its old value, zero
		// after an earlier hide.
		AppSettings.Money += money;
		money = 0;
		
		StopAllCoroutines();
		
		ButtonGetBonus.collider.enabled = false;
		
		
		StartCoroutine(ShowPanelOpacity(PanelDailyBonus, false));
	}
	
	/// <summary>
	/// Must be started as a coroutine. Both buttons get the -90 degree X pose, the panel fades in,
	/// and the button animations play after 0.2 s.
	/// </summary>
	public IEnumerator ShowNoMoney()
	{
		ButtonNoMoneyOk.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
		ButtonNoMoneyBuy.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
		
		StartCoroutine(ShowPanelOpacity(PanelNoMoney, true));
		
		yield return new WaitForSeconds(0.2f);
		
		ButtonNoMoneyOk.animation.Play();
		ButtonNoMoneyBuy.animation.Play();
	}
	
	/// <summary>
	/// StopAllCoroutines also halts a ShowNoMoney that is still waiting, so its button animations
	/// never start if the window closes within 0.2 s.
	/// </summary>
	public void HideNoMoney()
	{		
		StopAllCoroutines();
		
		StartCoroutine(ShowPanelOpacity(PanelNoMoney, false));
	}
	
	/// <summary>
	/// Same sequence as ShowNoMoney, applied to the exit panel and its two buttons.
	/// </summary>
	public IEnumerator ShowExitWindow()
	{
		ButtonExitYes.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
		ButtonExitNo.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
		
		StartCoroutine(ShowPanelOpacity(PanelExit, true));
		
		yield return new WaitForSeconds(0.2f);
		
		ButtonExitYes.animation.Play();
		ButtonExitNo.animation.Play();
	}
	
	public void HideExitWindow()
	{		
		StopAllCoroutines();
		
		StartCoroutine(ShowPanelOpacity(PanelExit, false));
	}
	
	public void ShowTopPanels()
	{
		// Both top panels are given (0,100,0) then zero.
		StartCoroutine(ShowPanelPosition(PanelDefaultTopLeft.gameObject, new Vector3(0f, 100f, 0f), Vector3.zero));
		StartCoroutine(ShowPanelPosition(PAnelDefaultTopRight.gameObject, new Vector3(0f, 100f, 0f), Vector3.zero));
	}
		
	public void ShowTablesScrollView()
	{
		StartCoroutine(ShowPanelPosition(PanelDefaultBot.gameObject, new Vector3(0f, -150f, 0f), new Vector3(0f, 0f, 0f)));
		StartCoroutine(ShowPanelPosition(PanelDefaultBotLeft.gameObject, new Vector3(0f, -120f, 0f), new Vector3(0f, 0f, 0f)));
		StartCoroutine(ShowPanelPosition(PanelDefaultBotRight.gameObject, new Vector3(0f, -120f, 0f), new Vector3(0f, 0f, 0f)));
	}
	
	/// <summary>
	/// The bottom panel's first position keeps its current x rather than zero, while the side
	/// panels start from zero; the end positions match the start positions used by
	/// ShowTablesScrollView.
	/// </summary>
	public void HideTablesScrollView()
	{
		StopAllCoroutines();
		StartCoroutine(ShowPanelPosition(PanelDefaultBot.gameObject, new Vector3(PanelDefaultBot.localPosition.x, 0f, 0f), new Vector3(0f, -150f, 0f)));
		StartCoroutine(ShowPanelPosition(PanelDefaultBotLeft.gameObject, new Vector3(0f, 0f, 0f), new Vector3(0f, -120f, 0f)));
		StartCoroutine(ShowPanelPosition(PanelDefaultBotRight.gameObject, new Vector3(0f, 0f, 0f), new Vector3(0f, -120f, 0f)));
	}
	
	public void ShowBetsPanel()
	{
		StartCoroutine(ShowPanelOpacity(PanelBets, true));
		StartCoroutine(ShowPanelPosition(PanelBetsLeft.gameObject, new Vector3(-215f, 0f, 0f), new Vector3(0f, 0f, 0f)));
		StartCoroutine(ShowPanelPosition(PanelBetsRight.gameObject, new Vector3(215f, 0f, 0f), new Vector3(0f, 0f, 0f)));
		// Initialize runs in the same frame the transitions start, before they finish.
		Bets.get.Initialize();
	}
	
	/// <summary>
	/// Hides the bets panel, then brings back the tables view and the menu buttons. The
	/// StopAllCoroutines at the start halts any show transition still running, and the calls after
	/// it start new ones.
	/// </summary>
	public void HideBetsPanel()
	{
		StopAllCoroutines();
		StartCoroutine(ShowPanelOpacity(PanelBets, false));
		StartCoroutine(ShowPanelPosition(PanelBetsLeft.gameObject, new Vector3(0f, 0f, 0f), new Vector3(-215f, 0f, 0f)));
		StartCoroutine(ShowPanelPosition(PanelBetsRight.gameObject, new Vector3(0f, 0f, 0f), new Vector3(215f, 0f, 0f)));
		ShowTablesScrollView();
		ShowMenuButtons();
	}
	
	/// <summary>
	/// Snaps the first children and line sprites of Play and Achievements to x = 250, and those of
	/// Leaderboard and Multiplayer to x = -250. It then returns the parents of Play and Multiplayer
	/// to zero, which undoes HideMenuButtons moving them to 250 and -250, and starts every button
	/// and line animation from that reset pose.
	/// </summary>
	void ShowMenuButtons()
	{	
		List<UISprite> linesList = new List<UISprite>{SpritePlayTop, SpritePlayBot, SpriteMultiplayerTop, SpriteMultiplayerBot, SpriteAchievementsTop, 
			SpriteAchievementsBot, SpriteLeaderboardTop, SpriteLeaderboardBot};
		
		List<UIButton> buttonsList = new List<UIButton>{ButtonPlay, ButtonMultiplayer, ButtonLeaderboard, ButtonAchievements};
		
		Vector3 pos = new Vector3(250f, 0f, 0f);
		ButtonPlay.transform.GetChild(0).transform.localPosition = ButtonPlay.transform.GetChild(0).transform.localPosition = SpritePlayBot.transform.localPosition = SpritePlayTop.transform.localPosition = ButtonAchievements.transform.GetChild(0).transform.localPosition = ButtonAchievements.transform.GetChild(0).transform.localPosition = SpriteAchievementsBot.transform.localPosition = SpriteAchievementsTop.transform.localPosition = pos;
		
		pos = new Vector3(-250f, 0f, 0f);
		ButtonLeaderboard.transform.GetChild(0).transform.localPosition =   ButtonLeaderboard.transform.GetChild(0).transform.localPosition = SpriteLeaderboardBot.transform.localPosition = SpriteLeaderboardTop.transform.localPosition = SpriteMultiplayerBot.transform.localPosition = SpriteMultiplayerTop.transform.localPosition =  ButtonMultiplayer.transform.GetChild(0).transform.localPosition = ButtonMultiplayer.transform.GetChild(0).transform.localPosition = pos;
		
		pos = new Vector3(0f, 0f, 0f);
		ButtonPlay.transform.parent.localPosition = ButtonMultiplayer.transform.parent.localPosition = pos;
		
		foreach(UIButton button in buttonsList)
		{
			StartCoroutine(ActivateAnimateButton(button));
		}
		
		foreach(UISprite line in linesList)
		{
			StartCoroutine(ActivateAnimateObject(line));
		}
	}
	
	public void HideMenuButtons()
	{	
		StartCoroutine(ShowPanelPosition(ButtonPlay.transform.parent.gameObject, new Vector3(0f, 0f, 0f), new Vector3(250f, 0f, 0f)));
		StartCoroutine(ShowPanelPosition(ButtonMultiplayer.transform.parent.gameObject, new Vector3(0f, 0f, 0f), new Vector3(-250f, 0f, 0f)));
	}
	
	IEnumerator ActivateAnimateObject(UISprite line)
	{
		Animation anim = line.animation;
		line.gameObject.SetActive(true);
		// Speed is set back to 1 because DeactivateAnimateObject sets it to -1 to run the same
		// clip backwards.
		anim[anim.clip.name].speed = 1f;
		anim.Play();
		
		yield return new WaitForSeconds(anim[anim.clip.name].time);
	}
	
	IEnumerator DeactivateAnimateObject(UISprite line)
	{
		Animation anim = line.animation;
		
		if(anim.isPlaying == true)
		{
			anim.Stop();
		}
		
		// A speed of -1 plays the object's single clip in reverse.
		anim[anim.clip.name].speed = -1;
		anim.Play();
		
		yield return new WaitForSeconds(anim[anim.clip.name].time);
	}
	
	IEnumerator ActivateAnimateButton(UIButton button)
	{
		// The animation sits on the button's first child, not on the button itself. The child is
		// stopped first so that Play restarts it forward at speed 1.
		Transform background = button.transform.GetChild(0);
		Animation anim = background.animation;
		button.gameObject.SetActive(true);
		
		if(anim.isPlaying == true)
		{
			anim.Stop();
		}
		
		anim[anim.clip.name].speed = 1f;
		anim.Play();
		
		yield return new WaitForSeconds(background.animation[anim.clip.name].time);
	}
	
	IEnumerator DeactivateAnimateButton(UIButton button)
	{
		// The collider is turned off before animating, so the button ignores input while it
		// leaves.
		button.collider.enabled = false;
		Transform background = button.transform.GetChild(0);
		Animation anim = background.animation;
		
		if(anim.isPlaying == true)
		{
			anim.Stop();
		}
		
		anim.Play();
		
		yield return null;
		
		// Play is called first, and the speed is set to -1 only one frame later, after the yield.
		anim[anim.clip.name].speed = -1f;
		
		yield return new WaitForSeconds(background.animation[anim.clip.name].time);
	}
}
