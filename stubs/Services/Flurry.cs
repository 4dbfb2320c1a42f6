// Stand-in for the analytics SDK (Flurry): prints the sessions it is asked to start and end.
using UnityEngine;

public static class Flurry
{
	public static void StartSession(string apiKey) { Engine.Print("flurry: session started " + apiKey); }
	public static void EndSession() { Engine.Print("flurry: session ended"); }
}
