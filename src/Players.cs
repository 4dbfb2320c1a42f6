/// <summary>
/// Zero is no side: a puck that has not touched a floor yet belongs to neither player.
/// </summary>
public enum Players
{
	PlayerOne = 1,
	PlayerTwo
}
