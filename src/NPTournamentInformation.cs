// Data structure that defines a tournament player.
public struct NPTournamentPlayer
{
	public string PlayerName;					// The player name.
	public string PlayerId;
	public string PlayerImageUrl;
	public bool PlayerIsBot;
	public bool IsCurrentUser;
}

// Data structure that defines a tournament start event.
public struct NPTournamentStartDataContainer {
	/// <summary>
	/// Matches the end event's TournamentUUID to pair start and end.
	/// </summary>
	public string TournamentUUID;				// Identifier of the tournament.
	public string TournamentName;
	public uint TournamentTimeSeconds;
	/// <summary>
	/// Same seed lets every participant generate identical random content for the round.
	/// </summary>
	public uint TournamentRandomSeed;
	public bool TournamentIsGameControlled;
	/// <summary>
	/// Counts the current player too, so it should equal Opponents.Length plus one.
	/// </summary>
	public uint TournamentNumberOfPlayers;
	public NPTournamentPlayer CurrentPlayer;
	public NPTournamentPlayer[] Opponents;
}

// Data structure that defines a tournament end event.
public struct NPTournamentEndDataContainer
{
	public string TournamentUUID;				// Identifier of the tournament.
	public string PlayerName;
	public uint TournamentTotalPlayers;
}
