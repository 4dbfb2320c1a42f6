/// <summary>
/// Three enums set how rankings are shown, each starting at 1.
/// </summary>
public enum NPRankingDisplayStyle {
	List = 1,
	Solo,
}

public enum NPRankingDisplayAnimationStyle {
	Optimised = 1,
	Full,
	None
}

public enum NPRankingDisplayAlignment {
	Horizontal = 1,
	Vertical
}
