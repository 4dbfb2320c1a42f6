// Sharing, recording, ads and analytics, tournaments, and a match's leaderboard score and
// achievements when signed in, through the service stand-ins.
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// Finds the last "label &lt;name&gt;: &lt;n&gt;" line among the first `before` lines of a run
	/// and parses the number after ": ". A label that was never printed counts as 0. For example,
	/// "label LabelScoreP1: 2" followed by "label LabelScoreP1: 3" before the cut gives 3.
	/// </summary>
	static int LastScore(List<string> run, string label, int before)
	{
		string line = run.Take(before).LastOrDefault(l => l.StartsWith("label " + label + ": "));
		return line == null ? 0 : int.Parse(line.Substring(line.IndexOf(": ") + 2));
	}

	[Fact]
	public void ShareLogsInThenPostsTheScoreOncePerTap()
	{
		// A login line must appear, and each of the two taps must open exactly one publish dialog.
		// The first dialog carries score 0 because the run goes straight to the Glow scene and
		// shares before any match result.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 1", "click ButtonShare", "click ButtonShare", "quit");
		Assert.Contains("facebook: login", run);
		List<string> dialogs = run.Where(l => l.StartsWith("facebook: dialog stream.publish")).ToList();
		Assert.Equal(2, dialogs.Count);
		Assert.Contains("Try to beat my score 0!", dialogs[0]);
	}

	[Fact]
	public void AMatchIsRecordedWhenTheSettingIsOnAndCanBeReplayed()
	{
		// The pref turns recording on. The script pauses and resumes mid-match, waits 150 s for
		// the match to end, then asks for a replay.
		List<string> run = Host.Run(Host.NewPrefs("AirHockeyIsRecordGameplay=1"), null, "wait 0.1", "click ButtonPlay", "wait 0.5",
			"click ButtonBetsPlay", "wait 5", "click ButtonPause", "wait 0.5", "click ButtonResume", "wait 150", "click ButtonReplay", "quit");
		Assert.Contains("button ButtonRecGameplay: shown", run);
		// The recording lines must come in exactly this order, with no other recording line
		// between them.
		Assert.Equal(new[] { "everyplay: recording started", "everyplay: recording paused", "everyplay: recording resumed", "everyplay: recording stopped", "everyplay: playing the last recording" },
			run.Where(l => l.StartsWith("everyplay: ")));
		// Recording starts before the countdown shows 3, so the countdown falls inside the
		// recording.
		Assert.True(run.IndexOf("everyplay: recording started") < run.IndexOf("label LabelCountdown: 3"));
		Assert.Contains("button ButtonReplay: shown", run);
	}

	[Fact]
	public void WithTheSettingOffNothingIsRecorded()
	{
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 5", "click ButtonPause", "click ButtonResume", "quit");
		// With default prefs, no recording line of any kind appears, not even for the pause and
		// resume.
		Assert.DoesNotContain(run, l => l.StartsWith("everyplay: recording"));
	}

	[Fact]
	public void AdsAnalyticsAndTheBannerFollowTheMenuAndTheApp()
	{
		// Opens and closes an interstitial in the menu, goes to the bet screen and back, turns the
		// device, then pauses and resumes the app.
		List<string> run = Host.Run(Host.NewPrefs(), null, "wait 0.1", "ad open", "ad close", "click ButtonPlay", "wait 0.5", "click ButtonBetsBack",
			"orientation LandscapeLeft", "wait 0.6", "pause", "resume", "quit");
		int start = run.IndexOf("flurry: session started YOUR_FLURRY_KEY");
		// The analytics session must not be the first line, and an interstitial must have reported
		// ready before it. The line right after it places the banner.
		Assert.True(start > 0);
		Assert.Contains(run.Take(start), l => l.EndsWith("interstitial ready"));
		Assert.StartsWith("mopub: banner YOUR_MOPUB_AD_UNIT_ID at ", run[start + 1]);
		Assert.Contains("log OnInterstitialOpened", run);
		Assert.Contains("log OnInterstitialClosed", run);
		List<string> moves = run.Where(l => l.StartsWith("mopub: banner moved to")).ToList();
		// Exactly three banner moves are logged over the run, and the first two go to different
		// places.
		Assert.Equal(3, moves.Count);
		Assert.NotEqual(moves[0], moves[1]);
		int pause = run.IndexOf("flurry: session ended");
		// An app pause ends the analytics session, then stops the ads session. Resume restarts
		// them in the same order, as four consecutive lines.
		Assert.Equal(new[] { "flurry: session ended", "chartboost: session stopped", "flurry: session started YOUR_FLURRY_KEY", "chartboost: session started" }, run.Skip(pause).Take(4));
		Assert.DoesNotContain(run, l => l.StartsWith("exception"));
	}

	[Fact]
	public void AnInterstitialOverAMatchPausesItAndClosingResumes()
	{
		// Value with index 1 reads the second "show" of that name, so the two reads are the state
		// just before and just after closing the ad.
		List<string> run = Host.Run(Host.NewPrefs(), "Glow", "wait 5", "ad open", "wait 0.5", "show GameplayTest.State", "ad close", "wait 0.1", "show GameplayTest.State", "quit");
		Assert.Equal("Pause", run.Value("GameplayTest.State"));
		Assert.Contains("panel PanelPause: shown", run);
		Assert.Equal("Playtime", run.Value("GameplayTest.State", 1));
	}

	[Fact]
	public void ATournamentMatchTakesNoStakeCannotPauseAndReportsOnceBackInTheMenu()
	{
		// Starts a tournament, checks money and whether pause takes effect, and lets the match run
		// out. It then plays an ordinary match with a 50 stake and leaves it through the main
		// menu.
		List<string> run = Host.Run(Host.NewPrefs(), null, "wait 1", "tournament", "wait 5", "show AppSettings.Money", "click ButtonPause", "wait 0.5",
			"show GameplayTest.State", "wait 150", "show AppSettings.IsMultiplayer", "click ButtonPlay", "wait 0.5", "click 50", "click ButtonBetsPlay",
			"wait 5", "show AppSettings.Money", "click ButtonPause", "click ButtonMainMenu", "wait 1", "quit");
		// Money is still 100 during the tournament, so no stake was taken, and the pause tap left
		// the match in Playtime.
		Assert.Equal("100", run.Value("AppSettings.Money"));
		Assert.Equal("Playtime", run.Value("GameplayTest.State"));
		int back = run.IndexOf("scene Menu", run.IndexOf("scene Glow"));
		// The reported score is 100 plus the goal difference from the score labels last printed
		// before the return to Menu. For example, 3 to 1 reports 102.
		int result = 100 + LastScore(run, "LabelScoreP1", back) - LastScore(run, "LabelScoreP2", back);
		Assert.Equal(new[] { "nextpeer: tournament over with score " + result }, run.Where(l => l.StartsWith("nextpeer: tournament over")));
		// The single report is sent only after the menu has loaded.
		Assert.True(run.IndexOf("nextpeer: tournament over with score " + result) > back);
		Assert.Equal("False", run.Value("AppSettings.IsMultiplayer"));
		// Multiplayer is off again afterwards, and the ordinary match does take its stake: 100
		// becomes 50.
		Assert.Equal("50", run.Value("AppSettings.Money", 1));
	}

	[Fact]
	public void QuittingForfeitsOnlyInATournament()
	{
		// Quitting mid-tournament forfeits, while quitting an ordinary Glow match sends no
		// forfeit.
		Assert.Contains("nextpeer: forfeit", Host.Run(Host.NewPrefs(), null, "wait 1", "tournament", "wait 10", "quit"));
		Assert.DoesNotContain("nextpeer: forfeit", Host.Run(Host.NewPrefs(), "Glow", "wait 10", "quit"));
	}

	[Fact]
	public void ASignedInWinGoesToTheLeaderboardWithItsAchievementAndRecord()
	{
		var commands = new List<string> { "signin", "wait 0.1", "click ButtonPlay", "wait 0.5", "click 50", "click ButtonBetsPlay", "wait 4.5" };
		// After the countdown, fifteen goals for player one are forced 1.1 s apart, then the clock
		// is left to run out.
		for (int goal = 0; goal < 15; goal++)
			commands.AddRange(new[] { "call GameplayTest.Goal PlayerOne", "wait 1.1" });
		commands.AddRange(new[] { "wait 140", "show AppSettings.Money", "quit" });
		// Money starts at 990, stored encrypted in prefs. Staking 50 and winning twice the stake
		// back gives 990 - 50 + 100 = 1040.
		List<string> run = Host.Run(Host.NewPrefs("AirHockeyMoneyAmount=" + Cryptography.Encrypt(990)), null, commands.ToArray());
		// Substring(25) skips the 25 characters of "label LabelResultsScore: ".
		int score = int.Parse(run.Single(l => l.StartsWith("label LabelResultsScore: ")).Substring(25));
		Assert.True(score > 0);
		// The first board receives the result score times 11; for example, a score of 15 posts
		// 165.
		Assert.Contains("games: score " + score * 11 + " to CgkI8u2CxLkaEAIQDA", run);
		Assert.Contains("games: achievement YOUR_ACHIEVEMENT_ID_NORMAL", run);
		Assert.Equal("1040", run.Value("AppSettings.Money"));
		// The new money total is posted to a second board.
		Assert.Contains("games: score 1040 to CgkI8u2CxLkaEAIQCg", run);
		Assert.Contains("games: achievement CgkI8u2CxLkaEAIQBw", run);
	}

	[Theory]
	[InlineData(9600, new[] { "CgkI8u2CxLkaEAIQCA", "CgkI8u2CxLkaEAIQBw" })]
	[InlineData(49600, new[] { "CgkI8u2CxLkaEAIQCQ", "CgkI8u2CxLkaEAIQCA", "CgkI8u2CxLkaEAIQBw" })]
	public void MoneyAchievementsUnlockByTier(int money, string[] achievements)
	{
		// A daily bonus of 500 is claimed while signed in. The achievement lines must equal the
		// listed ones, in order, with none extra, so the richer start unlocks one more.
		List<string> run = Host.Run(Host.NewPrefs("AirHockeyMoneyAmount=" + Cryptography.Encrypt(money)), null, "signin",
			"call UIMenu.ShowDailyBonus 500", "wait 2", "click ButtonGetBonus", "quit");
		Assert.Equal(achievements.Select(a => "games: achievement " + a), run.Where(l => l.StartsWith("games: achievement")));
	}
}
