// Stand-in for the tournament SDK (Nextpeer): in a tournament only after the host starts one;
// the report of a tournament's end and a forfeit are printed and end it.
using UnityEngine;

public static class Nextpeer
{
	static bool inTournament;

	/// <summary>Host-facing: the service starts a tournament for the player.</summary>
	public static void StartTournament()
	{
		inTournament = true;
		Engine.Print("nextpeer: tournament started");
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
