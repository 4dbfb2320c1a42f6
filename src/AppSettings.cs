/*
 * Holds game-wide settings as static state. Run-time choices such as difficulty, mode, table and
 * bet live in plain fields, while the sound, money, highest-money and recording values are read
 * from and written to PlayerPrefs on each access. Money and its highest value are stored as
 * integers passed through Cryptography.Encrypt and are read back through Decrypt. Setters save at
 * once and raise the matching static event when one is set. Setting Money also updates MaxMoney
 * and checks money achievements.
 */
using System.Collections.Generic;

public static class AppSettings
{
	const string KeySoundEnabled = "AirHockeySoundOn";

	const string KeyMoneyAmount = "AirHockeyMoneyAmount";

	const string KeyMaxMoneyAmount = "AirHockeMaxMoneyAmount";

	const string KeyIsRecordGameplayEnabled = "AirHockeyIsRecordGameplay";

	// events
	public static VoidEvent OnSoundEnabledValueChanged;

	public static VoidEvent OnMoneyAmountChanged;

	public static VoidEvent OnMaxMoneyAmountChanged;

	public static VoidEvent OnIsRecordGameplayChanged;

	public static Difficulties Difficulty;

	public static GameMode GameMode;

	public static ScoreEvent ReportScoreEvent;

	public static bool IsMultiplayer = false;

	public static Table SelectedTable = Table.Glow;

	public static int MultiplayerScore;

	public static string SelectedBet = "0";

	public static bool Menu = true;

	public static bool FirstLoad = true;

	public static bool IsRecordingSupported = false;

	public static bool IsReadyForRecording = false;

	public static string NextpeerKey = "YOUR_NEXTPEER_KEY";

	public static string FlurryKey = "YOUR_FLURRY_KEY";

	public static string MoPubAdUnitID = "YOUR_MOPUB_AD_UNIT_ID";

	/// <summary>
	/// Maps each table to its leaderboard ID; only Glow has an entry here.
	/// </summary>
	public static Dictionary<Table, string> TableLeaderboardKeys = new Dictionary<Table, string>() { 
		{ Table.Glow, "CgkI8u2CxLkaEAIQDA" }
	};

	/// <summary>
	/// Integer multiplier per difficulty, rising from 7 on Easy to 35 on Inferno.
	/// </summary>
	public static Dictionary<Difficulties, int> DifficultyMultipliers = new Dictionary<Difficulties, int>
	{
		{ Difficulties.Easy, 7 },
		{ Difficulties.Normal, 11 },
		{ Difficulties.Hard, 15 },
		{ Difficulties.Hell, 21 },
		{ Difficulties.Hardcore, 28 },
		{ Difficulties.Inferno, 35 }
	};

	/// <summary>
	/// Reports the final score to the running tournament and then removes itself from
	/// ReportScoreEvent, which it can be attached to as a handler. Outside a tournament it does
	/// nothing and stays subscribed.
	/// </summary>
	public static void EndTournament(int score)
	{
		if(Nextpeer.IsCurrentlyInTournament())
		{
			Nextpeer.ReportControlledTournamentOverWithScore((uint)score);
			ReportScoreEvent -= EndTournament;
		}
	}

	/// <summary>
	/// Returns the decrypted stored balance, or 100 when nothing has been saved yet.
	/// </summary>
	public static int Money
	{
		get
		{
			if(UnityEngine.PlayerPrefs.HasKey(KeyMoneyAmount))
				return Cryptography.Decrypt(UnityEngine.PlayerPrefs.GetInt(KeyMoneyAmount));

			return 100;
		}
		set
		{
			UnityEngine.PlayerPrefs.SetInt(KeyMoneyAmount, Cryptography.Encrypt(value));
			UnityEngine.PlayerPrefs.Save();
			// MaxMoney's setter ignores values that are not above the stored maximum, so this only
			// ever raises the record.
			MaxMoney = value;
			if(OnMoneyAmountChanged != null)
				OnMoneyAmountChanged();
			// Runs after the event has fired, and reads Money back from PlayerPrefs.
			CheckMoneyAchievements();
		}
	}

	public static bool SoundEnabled
	{
		get
		{
			// Any non-zero stored int counts as enabled, and sound defaults to on when the key is
			// absent.
			if(UnityEngine.PlayerPrefs.HasKey(KeySoundEnabled))
				return UnityEngine.PlayerPrefs.GetInt(KeySoundEnabled) != 0;

			return true;
		}
		set
		{
			UnityEngine.PlayerPrefs.SetInt(KeySoundEnabled, value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save();
			if(OnSoundEnabledValueChanged != null)
				OnSoundEnabledValueChanged();
		}
	}

	public static int MaxMoney
	{
		get
		{
			if(UnityEngine.PlayerPrefs.HasKey(KeyMaxMoneyAmount))
				return Cryptography.Decrypt(UnityEngine.PlayerPrefs.GetInt(KeyMaxMoneyAmount));

			return 100;
		}
		set
		{
			// Only a strictly larger value is stored and submitted as a score. For example, with a
			// stored maximum of 500, setting 400 or 500 changes nothing, while setting 600 saves
			// and submits 600. With no key saved, the comparison is against the default of 100.
			if(value > MaxMoney)
			{
				UnityEngine.PlayerPrefs.SetInt(KeyMaxMoneyAmount, Cryptography.Encrypt(value));
				UnityEngine.PlayerPrefs.Save();
				if(PlayGameServices.isSignedIn())
					PlayGameServices.submitScore("CgkI8u2CxLkaEAIQCg", value);
			}
		}
	}

	/// <summary>
	/// Off by default, and stored as 1 or 0 in the same way as SoundEnabled.
	/// </summary>
	public static bool IsRecordGameplay
	{
		get
		{
			if(UnityEngine.PlayerPrefs.HasKey(KeyIsRecordGameplayEnabled))
				return System.Convert.ToBoolean(UnityEngine.PlayerPrefs.GetInt(KeyIsRecordGameplayEnabled));

			return false;
		}
		set
		{
			UnityEngine.PlayerPrefs.SetInt(KeyIsRecordGameplayEnabled, value ? 1 : 0);
			UnityEngine.PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Does nothing unless the player is signed in. Each threshold is tested on its own, so a
	/// balance of 12000 unlocks both the 10000 and 1000 achievements in the same call.
	/// </summary>
	public static void CheckMoneyAchievements()
	{
		if(PlayGameServices.isSignedIn())
		{
			if(Money >= 50000)
				PlayGameServices.unlockAchievement("CgkI8u2CxLkaEAIQCQ", true);
			if(Money >= 10000)
				PlayGameServices.unlockAchievement("CgkI8u2CxLkaEAIQCA", true);
			if(Money >= 1000)
				PlayGameServices.unlockAchievement("CgkI8u2CxLkaEAIQBw", true);
		}
	}
}
