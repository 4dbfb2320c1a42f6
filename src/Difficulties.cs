/// <summary>
/// Each value is the stake of its bet; Bets casts the bet label to it, and the stake 0 is shown as
/// FREE.
/// </summary>
public enum Difficulties
{
	Easy = 0,
	Normal = 50,
	Hard = 100,
	Hell = 250,
	Hardcore = 500,
	Inferno = 1000
}
