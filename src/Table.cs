/// <summary>
/// Each value is the name of its table scene.
/// </summary>
public enum Table
{
	Glow
}
