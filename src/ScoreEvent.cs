/// <summary>
/// A delegate type for handlers given an integer score.
/// </summary>
public delegate void ScoreEvent(int score);
