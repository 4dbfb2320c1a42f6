// Runs the host as a player would: a scene, commands on standard input, the printed lines back.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Each run is a separate process, so tests see only its printed lines and the prefs file, never
/// its objects.
/// </summary>
static class Host
{
	/// <summary>A fresh PlayerPrefs file for one test.</summary>
	public static string NewPrefs(params string[] lines)
	{
		// The GUID in the name keeps tests that run in parallel from sharing a prefs file. When no
		// lines are given, the file is never created here.
		string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		if (lines.Length > 0)
			File.WriteAllLines(path, lines);
		return path;
	}

	public static List<string> Run(string prefs, string scene, params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
		if (scene != null)
			start.ArgumentList.Add(scene);
		// The prefs path goes to the host process through the PLAYERPREFS environment variable.
		start.Environment["PLAYERPREFS"] = prefs;
		using (Process p = Process.Start(start))
		{
			// Standard error is drained asynchronously while standard output is read, so neither
			// pipe fills up and blocks the child process.
			var error = p.StandardError.ReadToEndAsync();
			// Each command ends with a newline, and closing input gives the host end of input
			// after the last command.
			p.StandardInput.Write(string.Join("\n", commands) + "\n");
			p.StandardInput.Close();
			// Carriage returns are trimmed and empty lines dropped, so the indexes used by Value
			// count only printed lines.
			List<string> lines = p.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
			p.WaitForExit();
			// Any output on standard error fails the run, even when the exit code is 0.
			if (p.ExitCode != 0 || error.Result.Length > 0)
				throw new Exception("host failed: " + error.Result);
			return lines;
		}
	}

	/// <summary>The value a show or call printed, as text.</summary>
	public static string Value(this List<string> lines, string path, int index = 0)
	{
		// Returns the index-th line for the path, counting from 0, so "AppSettings.Money = 50"
		// gives "50". If there are too few matches, ElementAt throws.
		return lines.Where(l => l.StartsWith(path + " = ")).Select(l => l.Substring(path.Length + 3)).ElementAt(index);
	}

	public static Dictionary<string, string> Prefs(string path)
	{
		// Each line is split at its first '=' only, so a value may itself contain '='. A line with
		// no '=', or a key that appears twice, throws.
		return File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
	}
}
