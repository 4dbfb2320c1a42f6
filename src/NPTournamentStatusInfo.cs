/// <summary>
/// Both flags may be read together; a forfeiting player is reported separately from one who merely
/// failed.
/// </summary>
public struct NPTournamentPlayerResults {
	public NPTournamentPlayer Player;			// Player these results belong to.
	public bool IsStillPlaying;					// Set to 'true' if the player hasn't failed.
	public bool DidForfeit;						// Set to 'true' if the player has forfeited.
	public uint Score;							// Player's score.
}

public struct NPTournamentStatusInfo
{
	/// <summary>
	/// Sorted by standing; order is meaningful, so consumers should read it front to back rather
	/// than re-sorting.
	/// </summary>
	public NPTournamentPlayerResults[] SortedResults;
}
