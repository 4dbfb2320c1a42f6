/// <summary>
/// The match's phases, numbered in order: Countdown is 0, Goal is 4.
/// </summary>
public enum State
{
	Countdown,
	Playtime,
	Pause,
	Gameover,
	Goal
}
