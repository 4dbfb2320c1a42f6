// Stand-in for the social SDK (FacebookAndroid, FacebookManager): login opens a session and raises
// its event; a dialog is printed with its parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	internal static void Opened() { sessionOpenedEvent?.Invoke(); }
}

public static class FacebookAndroid
{
	static bool session;

	public static void init(bool printKeyHash = true) { Engine.Print("facebook: init"); }

	public static void login()
	{
		Engine.Print("facebook: login");
		session = true;
		FacebookManager.Opened();
	}

	public static bool isSessionValid() { return session; }

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		Engine.Print("facebook: dialog " + dialogType + ": " + string.Join("; ", parameters.Select(p => p.Key + "=" + p.Value)));
	}
}
