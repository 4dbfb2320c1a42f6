// The host's commands: a line each, what the player (or the device) does.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Turns one text command into engine actions: frames, taps, key presses, orientation and pause
/// changes, and reflective reads and calls on scene objects by dotted path. The watch reports after
/// every frame that runs here, so the changes print frame by frame.
/// </summary>
class Commands
{
	readonly Watch watch;

	public Commands(Watch watch) { this.watch = watch; }

	/// <summary>Runs one command; false when the app quits.</summary>
	public bool Run(string line)
	{
		// A null separator array splits on any whitespace and empty entries are dropped, so "wait
		// 2" gives ["wait", "2"]; words[0] is always the command name.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// The words after the command, joined with single spaces: "key Space" gives "Space".
		string rest = words.Length > 1 ? string.Join(" ", words.Skip(1)) : string.Empty;
		switch (words[0])
		{
			case "wait":
				// Seconds become frames at 60 per second, rounded: "wait 0.5" runs 30 frames and
				// "wait 0.01" runs round(0.6) = 1. The invariant culture makes "0.5" parse
				// whatever the machine's locale.
				int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60);
				for (int i = 0; i < frames; i++)
					Frame();
				break;
			case "click":
				Click(rest);
				break;
			case "touch":
				// A point on the table plane y = 0, from x and z. It is turned into a screen point
				// by the main camera inside the lambda, so after any extra frame Input runs first.
				var point = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0, float.Parse(words[2], CultureInfo.InvariantCulture));
				Input(() => Engine.Touch(Camera.main.WorldToScreenPoint(point)));
				break;
			case "release":
				Input(Engine.Release);
				break;
			case "key":
				Input(() => Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest)));
				break;
			case "orientation":
				Engine.SetOrientation((ScreenOrientation)Enum.Parse(typeof(ScreenOrientation), rest));
				break;
			case "call":
				Engine.Guard(() => Call(words[1], words.Skip(2).ToArray()));
				break;
			case "show":
				// "show UIMenu.ButtonsBets.2" resolves the path and prints it back with its value,
				// such as "Gameplay.TimeLeft = 90".
				Engine.Guard(() => Engine.Print(words[1] + " = " + Format(Resolve(words[1].Split('.')))));
				break;
			case "ad":
				// The cast gives both branches one delegate type; "ad open" opens, and any other
				// word closes.
				Engine.Guard(rest == "open" ? Interstitials.Open : (Action)Interstitials.Close);
				break;
			case "pause":
				Engine.ApplicationPause(true);
				break;
			case "resume":
				Engine.ApplicationPause(false);
				break;
			case "signin":
				PlayGameServices.SignIn();
				break;
			case "tournament":
				Engine.Guard(() => Nextpeer.StartTournament(new NPTournamentStartDataContainer
				{
					TournamentUUID = "1",
					TournamentName = "Tournament",
					TournamentTimeSeconds = 120,
					TournamentIsGameControlled = true,
					TournamentNumberOfPlayers = 2,
					CurrentPlayer = new NPTournamentPlayer { PlayerName = "Player", PlayerId = "1", IsCurrentUser = true },
					Opponents = new[] { new NPTournamentPlayer { PlayerName = "Opponent", PlayerId = "2" } },
				}));
				break;
			case "quit":
				Engine.Quit();
				// False makes the host's read loop stop.
				return false;
			default:
				Engine.Print("unknown command: " + line);
				break;
		}
		return true;
	}

	/// <summary>
	/// One engine frame, then a report, so each frame's changes print before the next frame runs.
	/// </summary>
	void Frame()
	{
		Engine.Frame();
		watch.Report();
	}

	/// <summary>Input lands on a frame that runs a fixed step, so FixedUpdate sees it too.</summary>
	void Input(Action action)
	{
		// When the coming frame would run no fixed step, an idle frame runs first, so the action
		// lands on a frame with one. A second frame then runs to let the scripts handle the input,
		// so an input costs one or two frames.
		if (!Engine.NextFrameHasFixedStep)
			Frame();
		action();
		Frame();
	}

	/// <summary>A tap reaches a button that is shown and whose collider is on.</summary>
	static void Click(string name)
	{
		// The first shown object with exactly this name that has a UIButton; inactive objects and
		// objects without one are skipped.
		UIButton button = Engine.SceneObjects.Where(g => g.name == name && g.activeInHierarchy)
			.Select(g => g.GetComponent<UIButton>()).FirstOrDefault(b => b != null);
		// A missing button, or one whose collider is off, ignores the tap; a button with no
		// collider at all still clicks.
		if (button == null || (button.collider != null && !button.collider.enabled))
			return;
		Engine.Guard(button.OnClick);
	}

	static Type FindType(string name)
	{
		// Searches every loaded assembly for a type with this simple name. When several match, one
		// in the global namespace sorts first (0 before 1). No match throws.
		return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
			.Where(t => t.Name == name).OrderBy(t => t.Namespace == null ? 0 : 1).FirstOrDefault()
			?? throw new ArgumentException("no type " + name);
	}

	/// <summary>The scene's component of the path's type, or null when the next name is a static
	/// member of the type.</summary>
	static object Start(string[] path, out Type type)
	{
		// When the second name is a public static field, property or method of the type, the path
		// is static: null comes back and type stays the named type. Otherwise the first object of
		// the type is found, and type becomes its runtime type so members of a subclass are found
		// too.
		Type named = type = FindType(path[0]);
		if (path.Length > 1 && (named.GetField(path[1], BindingFlags.Public | BindingFlags.Static) != null
			|| named.GetProperty(path[1], BindingFlags.Public | BindingFlags.Static) != null
			|| named.GetMethods(BindingFlags.Public | BindingFlags.Static).Any(m => m.Name == path[1])))
			return null;
		object target = UnityEngine.Object.FindObjectsOfType(named).FirstOrDefault()
			?? Engine.SceneObjects.Select(g => g.GetComponent(named)).FirstOrDefault(c => c != null)
			?? throw new ArgumentException("no " + path[0] + " in the scene");
		type = target.GetType();
		return target;
	}

	static object Member(Type type, object target, string name)
	{
		// A null target means a static lookup. Only public members count, and a field wins over a
		// property of the same name.
		BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
		if (type.GetField(name, flags) is FieldInfo f)
			return f.GetValue(target);
		if (type.GetProperty(name, flags) is PropertyInfo p)
			return p.GetValue(target);
		throw new ArgumentException("no member " + name + " in " + type.Name);
	}

	static object Resolve(string[] path)
	{
		// Each later segment either indexes or reads a member. A number on an enumerable takes
		// that position, so "UIMenu.ButtonsBets.2" is the third bet button; a number on anything
		// else is read as a member name. Null part-way throws with the path so far, while null at
		// the end is returned.
		object target = Start(path, out Type type), value = target;
		for (int i = 1; i < path.Length; i++)
		{
			value = int.TryParse(path[i], out int index) && target is IEnumerable items ? items.Cast<object>().ElementAt(index) : Member(type, target, path[i]);
			target = value;
			type = value?.GetType();
			if (value == null && i < path.Length - 1)
				throw new NullReferenceException(string.Join(".", path.Take(i + 1)) + " is null");
		}
		return value;
	}

	void Call(string dotted, string[] args)
	{
		// The last segment is the method and the rest is its owner. With a one-name owner, Start
		// sees the whole path, so the method name decides static or instance: "Gameplay.Foo" is
		// static if Gameplay has a public static Foo. Longer owners resolve to an object and take
		// an instance call.
		string[] path = dotted.Split('.');
		string method = path[path.Length - 1];
		string[] owner = path.Take(path.Length - 1).ToArray();
		object target;
		Type type;
		if (owner.Length == 1)
			target = Start(path, out type);
		else
		{
			target = Resolve(owner);
			type = target.GetType();
		}
		BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
		// Overloads are tried in reflection order. The first whose parameter count matches and
		// whose arguments all convert is invoked, and the rest are skipped.
		foreach (MethodInfo m in type.GetMethods(flags).Where(m => m.Name == method && m.GetParameters().Length == args.Length))
		{
			object[] values = Convert(m.GetParameters(), args);
			if (values == null)
				continue;
			object result = m.Invoke(target, values);
			// An IEnumerator from a MonoBehaviour target runs as a coroutine on it and is not
			// printed. Other non-void results print as "path = value", and void methods print
			// nothing.
			if (result is IEnumerator routine && target is MonoBehaviour behaviour)
				behaviour.StartCoroutine(routine);
			else if (m.ReturnType != typeof(void))
				Engine.Print(dotted + " = " + Format(result));
			return;
		}
		// No overload took this many arguments, or none accepted these strings.
		throw new ArgumentException("no method " + method + " taking " + args.Length + " arguments in " + type.Name);
	}

	/// <summary>
	/// Strings pass as they are. Enums need an exact name, so "1" never becomes an enum value. Int
	/// and float parse in the invariant culture, and bool takes "true" or "false" in any case. Any
	/// other parameter type, or a failed parse, returns null so Call moves on to the next overload.
	/// </summary>
	static object[] Convert(ParameterInfo[] parameters, string[] args)
	{
		var values = new object[args.Length];
		for (int i = 0; i < args.Length; i++)
		{
			Type t = parameters[i].ParameterType;
			if (t == typeof(string))
				values[i] = args[i];
			else if (t.IsEnum && Enum.GetNames(t).Contains(args[i]))
				values[i] = Enum.Parse(t, args[i]);
			else if (t == typeof(int) && int.TryParse(args[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
				values[i] = n;
			else if (t == typeof(float) && float.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
				values[i] = f;
			else if (t == typeof(bool) && bool.TryParse(args[i], out bool b))
				values[i] = b;
			else
				return null;
		}
		return values;
	}

	static string Format(object value)
	{
		// Invariant culture makes floats print with a dot: 0.5 gives "0.5".
		return value == null ? "null" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
