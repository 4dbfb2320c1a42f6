// Stand-in for the game services SDK (PlayGameServices): signed out until the host signs the
// device's account in; scores and achievements are recorded and printed.
using System.Collections.Generic;
using UnityEngine;

public static class PlayGameServices
{
	static bool signedIn;
	public static readonly List<string> Recorded = new List<string>();

	/// <summary>Host-facing: the device's game-services account signs in.</summary>
	public static void SignIn()
	{
		signedIn = true;
		Engine.Print("games: signed in");
	}

	public static bool isSignedIn() { return signedIn; }

	public static void submitScore(string leaderboardId, long score) { Record("score " + score + " to " + leaderboardId); }

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { Record("achievement " + achievementId); }

	static void Record(string what)
	{
		Recorded.Add(what);
		Engine.Print("games: " + what);
	}
}
