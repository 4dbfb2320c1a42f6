/// <summary>
/// An enum with no named values; a GameMode holds just a number.
/// </summary>
public enum GameMode
{
}
