// The host's printer of changes: after every frame and command it prints the scene, the game
// state, labels, panels and buttons turned on or off, and text drawn with GUI.Label.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Watch
{
	string scene = string.Empty;
	string state = string.Empty;
	readonly Dictionary<Object, string> seen = new Dictionary<Object, string>();
	readonly Dictionary<Rect, string> drawn = new Dictionary<Rect, string>();

	/// <summary>Takes what a new scene shows as it is built, so only later changes print.</summary>
	public void Snapshot()
	{
		seen.Clear();
		Report(false);
	}

	public void Report() { Report(true); }

	void Report(bool print)
	{
		if (print && Application.loadedLevelName != scene)
		{
			scene = Application.loadedLevelName;
			state = string.Empty;
			Engine.Print("scene " + scene);
		}
		foreach (GameObject go in Engine.SceneObjects)
			foreach (Component c in go.GetComponents<Component>())
				Look(c, print);
		string now = State();
		if (print && now != state)
		{
			state = now;
			if (now.Length > 0)
				Engine.Print("state " + now);
		}
		foreach (var label in GUI.Labels.ToList())
			if (!drawn.TryGetValue(label.Key, out string text) || text != label.Value)
			{
				drawn[label.Key] = label.Value;
				Engine.Print("gui " + label.Value);
			}
	}

	void Look(Component c, bool print)
	{
		string kind, value;
		if (c is UILabel label)
		{
			kind = "label";
			value = label.text;
		}
		else if (c is UICenterOnChild centre)
		{
			kind = "centre";
			value = centre.centeredObject == null ? string.Empty : centre.centeredObject.name;
		}
		else if (c is UIPanel || c is UIButton)
		{
			kind = c is UIPanel ? "panel" : "button";
			value = c.gameObject.activeSelf ? "shown" : "hidden";
		}
		else
			return;
		if (seen.TryGetValue(c, out string before) && before == value)
			return;
		bool known = seen.ContainsKey(c);
		seen[c] = value;
		if (print && known)
			Engine.Print(kind + " " + c.name + ": " + value);
	}

	static string State()
	{
		if (Object.FindObjectOfType<GameplayTest>() is GameplayTest test)
			return test.State.ToString();
		if (Object.FindObjectOfType<Gameplay>() is Gameplay classic)
			return classic.State.ToString();
		if (Object.FindObjectOfType<GameplayMenu>() is GameplayMenu menu)
			return menu.State.ToString();
		return string.Empty;
	}
}
