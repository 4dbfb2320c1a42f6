public enum GameMode
{
}
