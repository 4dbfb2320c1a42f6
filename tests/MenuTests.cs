// The menu: transitions, choosing and playing a bet, the daily bonus, the exit
// dialog and the balance.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void PlayOpensTheBetsWithTheStoredBetAndBackReturnsToTheMenu()
	{
		// The ButtonBetsPlay click before the bets are open must not start a match. Opening the
		// bets moves the menu buttons' parent to x 250 and the bottom panel down 150, and
		// AppSettings.Menu reads False until Back brings everything back to (0, 0, 0).
		List<string> run = Host.Run(Host.NewPrefs(), null, "wait 0.1", "click ButtonBetsPlay", "click ButtonPlay", "wait 3",
			"show UIMenu.ButtonPlay.transform.parent.localPosition", "show UIMenu.PanelDefaultBot.localPosition", "show AppSettings.Menu",
			"click 100", "click ButtonBetsBack", "wait 3", "show UIMenu.ButtonPlay.transform.parent.localPosition", "show UIMenu.PanelDefaultBot.localPosition",
			"show AppSettings.Menu", "click ButtonPlay", "wait 0.1", "show AppSettings.SelectedBet", "show UIMenu.CenterOnChildBets.centeredObject.name", "quit");
		Assert.DoesNotContain("scene Glow", run);
		Assert.Contains("panel PanelBets: shown", run);
		// A fresh prefs file starts with the FREE bet showing.
		Assert.Contains("label LabelBet: FREE", run);
		Assert.Equal("(250.0, 0.0, 0.0)", run.Value("UIMenu.ButtonPlay.transform.parent.localPosition"));
		Assert.Equal("(0.0, -150.0, 0.0)", run.Value("UIMenu.PanelDefaultBot.localPosition"));
		Assert.Equal("False", run.Value("AppSettings.Menu"));
		Assert.Contains("panel PanelBets: hidden", run);
		Assert.Equal("(0.0, 0.0, 0.0)", run.Value("UIMenu.ButtonPlay.transform.parent.localPosition", 1));
		Assert.Equal("(0.0, 0.0, 0.0)", run.Value("UIMenu.PanelDefaultBot.localPosition", 1));
		Assert.Equal("True", run.Value("AppSettings.Menu", 1));
		// The 100 chosen before Back is kept, so reopening the bets selects it and centres on it.
		Assert.Equal("100", run.Value("AppSettings.SelectedBet"));
		Assert.Equal("100", run.Value("UIMenu.CenterOnChildBets.centeredObject.name"));
	}

	[Fact]
	public void TheMenuButtonsAndTopPanelsSlideAndAnimate()
	{
		// InitializeMenu places the play button's first child at x 250 with its animation playing.
		// The top panels start away from their place and reach (0, 0, 0) within 3 s, and
		// HideMenuButtons moves the multiplayer button's parent to x -250.
		List<string> run = Host.Run(Host.NewPrefs(), null, "wait 0.1", "call UIMenu.InitializeMenu", "call UIMenu.ShowTopPanels",
			"show UIMenu.ButtonPlay.transform.0.localPosition", "show UIMenu.ButtonPlay.transform.0.animation.isPlaying",
			"show UIMenu.PanelDefaultTopLeft.transform.localPosition", "wait 3", "show UIMenu.PanelDefaultTopLeft.transform.localPosition",
			"call UIMenu.HideMenuButtons", "wait 3", "show UIMenu.ButtonMultiplayer.transform.parent.localPosition", "quit");
		Assert.Equal("(250.0, 0.0, 0.0)", run.Value("UIMenu.ButtonPlay.transform.0.localPosition"));
		Assert.Equal("True", run.Value("UIMenu.ButtonPlay.transform.0.animation.isPlaying"));
		Assert.NotEqual("(0.0, 0.0, 0.0)", run.Value("UIMenu.PanelDefaultTopLeft.transform.localPosition"));
		Assert.Equal("(0.0, 0.0, 0.0)", run.Value("UIMenu.PanelDefaultTopLeft.transform.localPosition", 1));
		Assert.Equal("(-250.0, 0.0, 0.0)", run.Value("UIMenu.ButtonMultiplayer.transform.parent.localPosition"));
	}

	[Fact]
	public void ATappedBetIsSelectedAndTheScrollStopsAtBothEnds()
	{
		// Clicking 100 lights its button, index 2, and grows its label to 26 and its sprite to
		// 1.1, while the bet at index 0 turns inactive.
		var commands = new List<string> { "wait 0.1", "click ButtonPlay", "wait 0.5", "click 100", "show UIMenu.ButtonsBets.2.normalSprite",
			"show UIMenu.ButtonsBets.0.normalSprite", "show UIMenu.LabelsBets.2.fontSize", "show UIMenu.SpritesBets.2.transform.localScale",
			"click 0", "click ButtonBetsScrollLeft", "wait 0.1" };
		// From the left end, the first five right clicks centre 50, 100, 250, 500 and 1000. The
		// last two, like the earlier left click, must print no centre line.
		for (int i = 0; i < 7; i++)
			commands.AddRange(new[] { "click ButtonBetsScrollRight", "wait 0.1" });
		commands.Add("quit");
		List<string> run = Host.Run(Host.NewPrefs(), null, commands.ToArray());
		Assert.Contains("label LabelBet: 100", run);
		Assert.Equal("bet_plain_active", run.Value("UIMenu.ButtonsBets.2.normalSprite"));
		Assert.Equal("bet_plain_inactive", run.Value("UIMenu.ButtonsBets.0.normalSprite"));
		Assert.Equal("26", run.Value("UIMenu.LabelsBets.2.fontSize"));
		Assert.Equal("(1.1, 1.1, 1.1)", run.Value("UIMenu.SpritesBets.2.transform.localScale"));
		// Substring(26) keeps only the bet name that follows the fixed prefix of each centre line.
		List<string> centred = run.Where(l => l.StartsWith("centre ")).Select(l => l.Substring(26)).ToList();
		Assert.Equal(new[] { "0", "100", "0", "50", "100", "250", "500", "1000" }, centred);
	}

	[Fact]
	public void LandscapeLaysTheBetsOutFlatWithoutScrolling()
	{
		// In landscape the scroll buttons hide, centring is off, and the scroll panel sits at x
		// -337 with a 1000 by 200 clip. The right-scroll click afterwards must not break the run.
		List<string> run = Host.Run(Host.NewPrefs(), null, "wait 0.1", "click ButtonPlay", "wait 0.5", "orientation LandscapeLeft", "wait 0.1",
			"show UIMenu.CenterOnChildBets.enabled", "show UIMenu.PanelBetsScroll.transform.localPosition", "show UIMenu.PanelBetsScroll.baseClipRegion",
			"click ButtonBetsScrollRight", "quit");
		Assert.Contains("button ButtonBetsScrollLeft: hidden", run);
		Assert.Contains("button ButtonBetsScrollRight: hidden", run);
		Assert.Equal("False", run.Value("UIMenu.CenterOnChildBets.enabled"));
		Assert.Equal("(-337.0, 0.0, 0.0)", run.Value("UIMenu.PanelBetsScroll.transform.localPosition"));
		Assert.Equal("(0.0, 0.0, 1000.0, 200.0)", run.Value("UIMenu.PanelBetsScroll.baseClipRegion"));
	}

	[Fact]
	public void ABetNeedsTheMoneyForItsStake()
	{
		// The 250 stake is more than the starting 100, so the no-money panel shows and no match
		// starts, though the difficulty already reads Hell. The 50 stake then goes through, and
		// the panel hides before the Glow scene loads.
		List<string> run = Host.Run(Host.NewPrefs(), null, "wait 0.1", "click ButtonPlay", "wait 0.5", "click 250", "click ButtonBetsPlay",
			"wait 1", "show AppSettings.Difficulty", "click ButtonNoMoneyOk", "wait 1", "click 50", "click ButtonBetsPlay", "wait 4", "show AppSettings.Money", "quit");
		Assert.Contains("panel PanelNoMoney: shown", run);
		Assert.Equal("Hell", run.Value("AppSettings.Difficulty"));
		Assert.Contains("panel PanelNoMoney: hidden", run);
		Assert.True(run.IndexOf("panel PanelNoMoney: hidden") < run.IndexOf("scene Glow"));
		Assert.Equal("50", run.Value("AppSettings.Money"));
	}

	[Fact]
	public void TheDailyBonusIsShownMarkedAndAddedOnce()
	{
		// ShowDailyBonus 500 marks the fifth item, named 500, with its first child active, while
		// the first item's mark stays off. Two quick clicks on Get add the bonus once, taking the
		// money label from 100 to 600.
		List<string> run = Host.Run(Host.NewPrefs(), null, "call UIMenu.ShowDailyBonus 500", "wait 2",
			"show UIMenu.DailyBonusItems.4.gameObject.name", "show UIMenu.DailyBonusItems.4.0.gameObject.activeSelf", "show UIMenu.DailyBonusItems.0.0.gameObject.activeSelf",
			"click ButtonGetBonus", "click ButtonGetBonus", "wait 1", "call UIMenu.HideDailyBonus", "wait 1", "quit");
		Assert.Contains("panel PanelDailyBonus: shown", run);
		Assert.Equal("500", run.Value("UIMenu.DailyBonusItems.4.gameObject.name"));
		Assert.Equal("True", run.Value("UIMenu.DailyBonusItems.4.0.gameObject.activeSelf"));
		Assert.Equal("False", run.Value("UIMenu.DailyBonusItems.0.0.gameObject.activeSelf"));
		Assert.Equal(new[] { "label LabelMoney: 100", "label LabelMoney: 600" }, run.Where(l => l.StartsWith("label LabelMoney")));
	}

	[Fact]
	public void TheExitDialogFadesInWithItsButtonsAndNoClosesIt()
	{
		// 0.5 s after the exit dialog is shown, its alpha is 1 and the Yes button is animating; No
		// hides the dialog.
		List<string> run = Host.Run(Host.NewPrefs(), null, "wait 0.1", "call UIMenu.ShowExitWindow", "wait 0.5", "show UIMenu.PanelExit.alpha",
			"show UIMenu.ButtonExitYes.animation.isPlaying", "click ButtonExitNo", "wait 1", "quit");
		Assert.Contains("panel PanelExit: shown", run);
		Assert.Equal("1", run.Value("UIMenu.PanelExit.alpha"));
		Assert.Equal("True", run.Value("UIMenu.ButtonExitYes.animation.isPlaying"));
		Assert.Contains("panel PanelExit: hidden", run);
	}
}

/// <summary>
/// This test runs the engine inside the test process. The collection makes xUnit run it one test at
/// a time with any others in the same collection.
/// </summary>
[Collection("in-process engine")]
public class BetLabelTests
{
	[Theory]
	[InlineData("")]
	[InlineData("abc")]
	public void AnEmptyOrUnreadableBetDoesNothing(string label)
	{
		// Starts the menu scene and advances the in-process stage by 0.1 s before any value is
		// set.
		HostScenes.Start("Menu");
		Stage.Run(0.1f);
		// The difficulty is set to Easy first, so any change made by the click would show up.
		AppSettings.Difficulty = Difficulties.Easy;
		UIMenu.get.LabelBet.text = label;
		// With empty or non-numeric text, the click must load no scene, change no difficulty and
		// show no no-money panel.
		Bets.get.ButtonPlayOnClick();
		Stage.Run(0.1f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(Difficulties.Easy, AppSettings.Difficulty);
		Assert.False(UIMenu.get.PanelNoMoney.gameObject.activeSelf);
	}
}
