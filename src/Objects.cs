/// <summary>
/// Tag names of the two paddles.
/// </summary>
public enum Objects
{
	PlayerOne,
	PlayerTwo
}
