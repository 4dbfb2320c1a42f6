// Stand-in for the tournament SDK (Nextpeer): started with the game's key; in a tournament only
// after the host starts one for the player, which raises the start event with the service's data;
// the report of a tournament's end and a forfeit are printed and end it.
using System;
using UnityEngine;

public static class Nextpeer
{
	static string key;
	static bool inTournament;

	public static void Init(string gameKey)
	{
		key = gameKey;
		Engine.Print("nextpeer: started with key " + gameKey);
	}

	/// <summary>Host-facing: the service starts a tournament for the player, with its start data.</summary>
	public static void StartTournament<TStart>(TStart data)
	{
		if (key == null)
		{
			Engine.Print("nextpeer: not started, no tournament");
			return;
		}
		inTournament = true;
		Engine.Print("nextpeer: tournament started");
		NextpeerEvents<TStart>.Raise(data);
	}

	public static bool IsCurrentlyInTournament() { return inTournament; }

	public static void ReportControlledTournamentOverWithScore(uint score)
	{
		inTournament = false;
		Engine.Print("nextpeer: tournament over with score " + score);
	}

	public static void ReportForfeitForCurrentTournament()
	{
		inTournament = false;
		Engine.Print("nextpeer: forfeit");
	}
}

/// <summary>The service's events, typed by the data structures the game holds.</summary>
public static class NextpeerEvents<TStart>
{
	public static event Action<TStart> DidTournamentStart;
	internal static void Raise(TStart data) { DidTournamentStart?.Invoke(data); }
}
