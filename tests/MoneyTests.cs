// Money and settings, stored in PlayerPrefs between runs.
using System.Collections.Generic;
using Xunit;

public class MoneyTests
{
	/// <summary>
	/// These are the keys in the prefs file for the balance and for the record high.
	/// </summary>
	const string MoneyKey = "AirHockeyMoneyAmount", RecordKey = "AirHockeMaxMoneyAmount";

	[Fact]
	public void MoneyStartsAt100AndAClaimedBonusIsStoredEncodedAndLasts()
	{
		string prefs = Host.NewPrefs();
		List<string> run = Host.Run(prefs, null, "show AppSettings.Money", "call UIMenu.ShowDailyBonus 500", "wait 2", "click ButtonGetBonus", "wait 1", "quit");
		Assert.Equal("100", run.Value("AppSettings.Money"));

		// The stored value is not a plain 600 but decodes to 600 with Cryptography.Decrypt. A
		// second run on the same file reads 600 back.
		string stored = Host.Prefs(prefs)[MoneyKey];
		Assert.NotEqual("600", stored);
		Assert.Equal(600, Cryptography.Decrypt(int.Parse(stored)));
		Assert.Equal("600", Host.Run(prefs, null, "show AppSettings.Money", "quit").Value("AppSettings.Money"));
	}

	[Fact]
	public void TheRecordKeepsOnlyANewHigh()
	{
		// The balance is seeded at 50 and the record at 600, both encoded. The 100 bonus brings
		// money to 150, below the record, so the record stays at 600. The 500 bonus then makes
		// 650, a new high.
		string prefs = Host.NewPrefs(MoneyKey + "=" + Cryptography.Encrypt(50), RecordKey + "=" + Cryptography.Encrypt(600));
		List<string> run = Host.Run(prefs, null, "call UIMenu.ShowDailyBonus 100", "wait 2", "click ButtonGetBonus", "wait 1",
			"show AppSettings.Money", "show AppSettings.MaxMoney",
			"call UIMenu.ShowDailyBonus 500", "wait 2", "click ButtonGetBonus", "wait 1", "show AppSettings.MaxMoney", "quit");
		Assert.Equal("150", run.Value("AppSettings.Money"));
		Assert.Equal("600", run.Value("AppSettings.MaxMoney"));
		Assert.Equal("650", run.Value("AppSettings.MaxMoney", 1));
	}

	[Fact]
	public void TheSoundSettingLastsIntoANewRun()
	{
		string prefs = Host.NewPrefs();
		// The volume click in Glow turns sound off, and a later run with the same prefs file reads
		// False.
		Assert.Equal("True", Host.Run(prefs, "Glow", "show AppSettings.SoundEnabled", "click ButtonVolume", "quit").Value("AppSettings.SoundEnabled"));
		Assert.Equal("False", Host.Run(prefs, null, "show AppSettings.SoundEnabled", "quit").Value("AppSettings.SoundEnabled"));
	}
}
