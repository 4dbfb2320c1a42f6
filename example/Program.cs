// The host: does what the engine's player does. It registers the scenes, starts one, runs frames,
// hands the player's input to the scripts and prints what a player would see or hear change.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Printed += Console.WriteLine;

		string scene = args.Length > 0 ? args[0] : "Menu";
		PlayerPrefs.Open(Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt");
		int seed = int.TryParse(Environment.GetEnvironmentVariable("SEED"), out int s) ? s : 1;
		UnityEngine.Random.InitState(seed);

		var watch = new Watch();
		Scenes.Register(watch);
		// A table scene started directly starts as if the player came from the menu's bets panel.
		if (scene != "Menu")
			AppSettings.Menu = false;
		Engine.Start(scene);
		watch.Report();

		var commands = new Commands(watch);
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			if (!commands.Run(line))
				break;
			watch.Report();
		}
		return 0;
	}
}
