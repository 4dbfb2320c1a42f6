/// <summary>
/// A delegate type for handlers that take nothing and return nothing.
/// </summary>
public delegate void VoidEvent();
