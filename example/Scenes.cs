// The scenes the host builds: data, not code of the game. Each builder makes the objects a scene
// holds and sets their fields, as the editor would have saved them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each scene's objects only when the engine loads that scene. Register stores the watch,
/// names the layers and registers one builder per scene. Each builder runs through Build, which
/// snapshots the finished scene so the watch reports only later changes. The helpers create
/// objects, components and UI widgets, filling the public fields of the UI scripts by name.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Register names these numbers as engine layers; UI is 5, and the table parts each take their
	/// own layer.
	/// </summary>
	public const int LayerUI = 5, LayerStick = 8, LayerPuck = 9, LayerWall = 10, LayerReflector = 11, LayerDontCollideWithPuck = 12;

	/// <summary>
	/// Set by Register and used by Build, so Register must run before any scene is built.
	/// </summary>
	static Watch watch;

	public static void Register(Watch printer)
	{
		watch = printer;
		Engine.DefineLayer(0, "Default");
		Engine.DefineLayer(LayerUI, "UI");
		Engine.DefineLayer(LayerStick, "Stick");
		Engine.DefineLayer(LayerPuck, "Puck");
		Engine.DefineLayer(LayerWall, "Wall");
		Engine.DefineLayer(LayerReflector, "Reflector");
		Engine.DefineLayer(LayerDontCollideWithPuck, "DontCollideWithPuck");
		// Objects on layer 12 pass through the puck.
		Physics.IgnoreLayerCollision(LayerDontCollideWithPuck, LayerPuck);
		// Builders are passed as lambdas, so nothing is created until the engine starts or loads
		// that scene.
		Engine.RegisterScene("Menu", () => Build(Menu));
		Engine.RegisterScene("Glow", () => Build(Glow));
		Engine.RegisterScene("Classic", () => Build(Classic));
	}

	static void Build(Action builder)
	{
		builder();
		// Snapshot records what the new scene shows as it was built, so the first later Report
		// prints only changes.
		watch.Snapshot();
	}

	// ---- helpers ----

	static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3), string tag = null, int layer = -1)
	{
		// With a parent, the position is local and the layer is copied from the parent, so UI
		// children stay on layer 5. Without one, the position is in world space. An explicit tag,
		// or a layer of 0 or more, overrides; -1 keeps the layer.
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = position;
			go.layer = parent.gameObject.layer;
		}
		else
			go.transform.position = position;
		if (tag != null)
			go.tag = tag;
		if (layer >= 0)
			go.layer = layer;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// A static box collider: center is in world space, size goes on the collider, and the layer
	/// defaults to 0.
	/// </summary>
	static GameObject Box(string name, Vector3 center, Vector3 size, string tag, int layer = 0)
	{
		GameObject go = Obj(name, null, center, tag, layer);
		Add<BoxCollider>(go).size = size;
		return go;
	}

	/// <summary>A blank clip on a new Animation of the object.</summary>
	static void Animated(GameObject go)
	{
		// The clip is named after the object: ButtonPlay gets "ButtonPlayAnimation".
		Add<Animation>(go).clip = new AnimationClip(go.name + "Animation", 0.5f);
	}

	/// <summary>
	/// A template object with the given components, handed to Engine.Prefab; its result is
	/// returned.
	/// </summary>
	static GameObject Prefab(string name, params Type[] components)
	{
		var go = new GameObject(name);
		foreach (Type t in components)
			go.AddComponent(t);
		return Engine.Prefab(go);
	}

	static void Set(object target, string field, object value)
	{
		// Looks the field up among instance fields, public or not, on the runtime type.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>A placeholder widget of the field's type, named after the field.</summary>
	static Component Widget(MonoBehaviour owner, string field, Transform parent, bool active = true)
	{
		// The field must be a public instance field of the owner's type. The new child is named
		// after it. A Transform field takes the child's own transform; any other type gets a new
		// component of that type.
		FieldInfo f = owner.GetType().GetField(field);
		GameObject go = Obj(field, parent);
		Component c = f.FieldType == typeof(Transform) ? go.transform : go.AddComponent(f.FieldType);
		// Buttons get a box collider, so Click finds it enabled, plus an animation; sprites get
		// only the animation.
		if (c is UIButton)
		{
			Add<BoxCollider>(go);
			Animated(go);
		}
		if (c is UISprite)
			Animated(go);
		// Deactivated after the components are added, so the widget exists but starts hidden.
		if (!active)
			go.SetActive(false);
		f.SetValue(owner, c);
		return c;
	}

	/// <summary>Placeholders for every public widget field still empty.</summary>
	static void RemainingWidgets(MonoBehaviour owner, Transform parent)
	{
		// DeclaredOnly keeps fields inherited from base classes out. Fields already set are
		// skipped, so widgets placed under their own parents earlier stay where they are; each one
		// left goes directly under parent.
		foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			if (typeof(Component).IsAssignableFrom(f.FieldType) && (Component)f.GetValue(owner) == null)
				Widget(owner, f.Name, parent);
	}

	static void Wire(UIButton button, MonoBehaviour target, params string[] methods)
	{
		// Methods are appended in the given order, and UIButton.OnClick runs its list in that
		// order.
		foreach (string m in methods)
			button.onClick.Add(new EventDelegate(target, m));
	}

	// ---- what every scene holds ----

	/// <summary>The main camera hangs under a rig whose scale fits the table: its poses are local.</summary>
	static void Common(float tableScale = 1f)
	{
		// The camera's pose is local to the rig, so scaling the rig scales the pose. At Classic's
		// 0.27, local (0, 128, -63) lands at (0, 34.56, -17.01).
		GameObject rig = Obj("CameraRig");
		rig.transform.localScale = Vector3.one * tableScale;
		// The MainCamera tag is what Camera.main looks for.
		GameObject main = Obj("Main Camera", rig.transform, new Vector3(0, 128, -63), "MainCamera");
		Add<Camera>(main);
		Add<CameraOrientation>(main);

		GameObject audio = Obj("AudioManager");
		AudioManager manager = Add<AudioManager>(audio);
		// One clip per enum name keeps the lists aligned with the enums: seven sound clips, and
		// one music clip named "Music".
		manager.SoundList = Enum.GetNames(typeof(AudioManager.Sounds)).Select(n => new AudioClip(n, 1f)).ToList();
		manager.MusicList = Enum.GetNames(typeof(AudioManager.Music)).Select(n => new AudioClip(n, 1f)).ToList();
		manager.AudioPrefab = Prefab("AudioPrefab", typeof(AudioSource));
		manager.Sound = Prefab("Sound", typeof(AudioSource), typeof(SoundInPool)).GetComponent<SoundInPool>();

		Add<ScreenLogger>(Obj("ScreenLogger"));
		Add<Plugins>(Obj("Plugins"));
		Add<EveryplayController>(Obj("EveryplayController"));
	}

	/// <summary>The NGUI camera and root, far from the table, with the root's scale of one.</summary>
	static Transform UI(out UICamera uiCamera, out UIRoot root)
	{
		// The UI camera and root sit at x = 1000, away from the table at the origin, on layer 5,
		// and children made with Obj inherit it.
		GameObject cam = Obj("UICamera", null, new Vector3(1000, 0, -10), null, LayerUI);
		Add<Camera>(cam);
		uiCamera = Add<UICamera>(cam);
		GameObject rootObject = Obj("UIRoot", null, new Vector3(1000, 0, 0), null, LayerUI);
		root = Add<UIRoot>(rootObject);
		// Replaces UIRoot's default height of 720.
		root.manualHeight = 900;
		return rootObject.transform;
	}

	/// <summary>Floors just below y = 0, walls whose inner faces stand at x ±x and z ±z, a goal mouth
	/// 2 mouth wide at each end with a gate behind it.</summary>
	static void Table(float x, float z, float mouth, float thick)
	{
		// For the large table (22, 45, 8, 10), each floor is 44 by 55 and centred at z = ∓27.5, so
		// it covers its half from the centre line to past the end wall; its top is at y = -0.6.
		Box("FloorOne", new Vector3(0, -1.1f, -(z + thick) / 2), new Vector3(2 * x, 1, z + thick), "FloorOne");
		Box("FloorTwo", new Vector3(0, -1.1f, (z + thick) / 2), new Vector3(2 * x, 1, z + thick), "FloorTwo");
		// Side walls are centred at x = ∓27, so their inner faces are at ∓22. Their length, 2z +
		// 3·thick = 120, overlaps the gate area at each end.
		Box("WallLeft", new Vector3(-x - thick / 2, 1, 0), new Vector3(thick, 4, 2 * z + 3 * thick), "WallLeft", LayerWall);
		Box("WallRight", new Vector3(x + thick / 2, 1, 0), new Vector3(thick, 4, 2 * z + 3 * thick), "WallRight", LayerWall);
		// End-wall pieces fill the gap between the mouth and the side wall's outer face. Large
		// table: piece = 22 + 10 - 8 = 24, centred at x = ±20, spanning 8 to 32.
		float piece = x + thick - mouth;
		foreach (float side in new[] { -1f, 1f })
		{
			Box("WallBack", new Vector3(side * (mouth + piece / 2), 1, -z - thick / 2), new Vector3(piece, 4, thick), "WallBack", LayerWall);
			Box("WallFront", new Vector3(side * (mouth + piece / 2), 1, z + thick / 2), new Vector3(piece, 4, thick), "WallFront", LayerWall);
		}
		// The gates sit thick/5 behind the end walls: the large table's centre is at z = -52, its
		// inner face at -47, and it is 16 wide.
		Box("GateOne", new Vector3(0, 1, -z - thick / 5 - thick / 2), new Vector3(2 * mouth, 4, thick), "GateOne", LayerWall);
		Box("GateTwo", new Vector3(0, 1, z + thick / 5 + thick / 2), new Vector3(2 * mouth, 4, thick), "GateTwo", LayerWall);
	}

	/// <summary>The large table, x ±22 and z ±45 with a goal mouth 16 wide at each end, corner
	/// markers; and the puck.</summary>
	static PuckTest LargeTable()
	{
		// Corner markers are empty objects tagged Corner at (±22, 0, ±45).
		Table(22, 45, 8, 10);
		foreach (float x in new[] { -22f, 22f })
			foreach (float z in new[] { -45f, 45f })
				Obj("Corner", null, new Vector3(x, 0, z), "Corner");

		GameObject puckObject = Obj("Puck", null, Vector3.zero, "Puck", LayerPuck);
		puckObject.transform.localScale = new Vector3(4, 1, 4);
		Add<Rigidbody>(puckObject);
		Add<MeshCollider>(puckObject);
		Obj("shaiba", puckObject.transform);
		PuckTest puck = Add<PuckTest>(puckObject);
		puck.PrefabPuckHit = Prefab("PuckHit", typeof(PuckHitPool)).GetComponent<PuckHitPool>();
		puck.PrefabPuckSpawn = Prefab("PuckSpawn", typeof(PuckSpawnPool)).GetComponent<PuckSpawnPool>();
		// Takes the AudioManager's Sound prefab, so Common must run before LargeTable in every
		// scene that uses it.
		puck.sound = UnityEngine.Object.FindObjectOfType<AudioManager>().Sound;
		return puck;
	}

	/// <summary>A round paddle of radius 3 with a body ten times the puck's.</summary>
	static GameObject Stick(string name, Vector3 position, string tag, bool kinematic = false)
	{
		// A paddle on the Stick layer, scaled 6 in x and z, mass 10, dynamic unless kinematic is
		// asked for.
		GameObject go = Obj(name, null, position, tag, LayerStick);
		go.transform.localScale = new Vector3(6, 1, 6);
		Rigidbody body = Add<Rigidbody>(go);
		body.mass = 10;
		body.isKinematic = kinematic;
		Add<SphereCollider>(go);
		return go;
	}

	// ---- Menu ----

	static void Menu()
	{
		// Common comes first for the AudioManager that LargeTable looks up; UI comes before the
		// menu widgets so they have a parent.
		Common();
		Transform ui = UI(out UICamera uiCamera, out UIRoot root);
		LargeTable();
		Add<GameplayMenu>(Obj("GameplayMenu"));
		GameObject stickHit = Prefab("StickHit", typeof(RedStickHitPool));
		// Both menu paddles share one hit-effect prefab.
		Add<AIMenu>(Stick("StickMenuOne", new Vector3(-6, 0, -30), "PlayerOne")).PrefabStickHit = stickHit;
		Add<AIMenu>(Stick("StickMenuTwo", new Vector3(8, 0, 30), "PlayerTwo")).PrefabStickHit = stickHit;

		UIMenu menu = Add<UIMenu>(Obj("UIMenu", ui));
		Bets bets = Add<Bets>(Obj("Bets", ui));
		menu.Root = root;
		menu.NGUICamera = uiCamera;

		// Menu buttons: Play and Achievements in one group, Multiplayer and Leaderboard in the other;
		// each button's first child is its animated background.
		Transform right = Obj("MenuButtonsRight", ui).transform, left = Obj("MenuButtonsLeft", ui).transform;
		foreach (string name in new[] { "Play", "Achievements", "Multiplayer", "Leaderboard" })
		{
			Transform group = name == "Play" || name == "Achievements" ? right : left;
			// Names must match UIMenu's fields: "Play" gives ButtonPlay, SpritePlayTop and
			// SpritePlayBot.
			var button = (UIButton)Widget(menu, "Button" + name, group);
			Animated(Obj("Background", button.transform));
			Widget(menu, "Sprite" + name + "Top", group);
			Widget(menu, "Sprite" + name + "Bot", group);
		}

		var tables = (UIPanel)Widget(menu, "PanelTablesScrollView", ui);
		Widget(menu, "GridTables", tables.transform);
		// GridTables must already be set by the line above, because it becomes the default table
		// button's parent.
		menu.ButtonsTables = new List<UIButton> { (UIButton)Widget(menu, "ButtonDefaultTable", menu.GridTables.transform) };
		Widget(menu, "PanelDefaultBot", ui);

		// The daily bonus panel starts inactive.
		var bonus = (UIPanel)Widget(menu, "PanelDailyBonus", ui, false);
		Widget(menu, "DailyBonusItems", bonus.transform);
		foreach (int amount in new[] { 100, 200, 300, 400, 500 })
			Animated(Obj("Background", Obj(amount.ToString(), menu.DailyBonusItems).transform));
		Widget(menu, "ButtonGetBonus", bonus.transform);
		Wire(menu.ButtonGetBonus, menu, "HideDailyBonus");

		// The bets panel: a scroll panel whose centring grid holds one button per stake, named by
		// its value, with a Label (FREE for 0) and a Sprite.
		var betsPanel = (UIPanel)Widget(menu, "PanelBets", ui, false);
		// Bets panels start both transparent and inactive.
		betsPanel.alpha = 0;
		Widget(menu, "PanelBetsLeft", betsPanel.transform);
		Widget(menu, "PanelBetsRight", betsPanel.transform);
		// Needs PanelBetsLeft set by the line above.
		Widget(menu, "LabelBet", menu.PanelBetsLeft.transform);
		var scroll = (UIPanel)Widget(menu, "PanelBetsScroll", betsPanel.transform);
		Add<UIScrollView>(scroll.gameObject);
		menu.SpringPanelBets = Add<SpringPanel>(scroll.gameObject);
		var center = (UICenterOnChild)Widget(menu, "CenterOnChildBets", scroll.transform);
		Add<UIGrid>(center.gameObject);
		menu.ButtonsBets = new List<UIButton>();
		menu.LabelsBets = new List<UILabel>();
		menu.SpritesBets = new List<UISprite>();
		int i = 0;
		// Values come in ascending order, 0, 50, 100, 250, 500 and 1000, so the bets are named by
		// stake and sit at x = 0, 170, up to 850. Each button, label and sprite is added to the
		// lists at the same index.
		foreach (int stake in Enum.GetValues(typeof(Difficulties)))
		{
			GameObject bet = Obj(stake.ToString(), center.transform, new Vector3(170 * i++, 0, 0));
			UIButton button = Add<UIButton>(bet);
			Add<BoxCollider>(bet);
			UILabel label = Add<UILabel>(Obj("Label", bet.transform));
			label.text = stake == 0 ? "FREE" : stake.ToString();
			menu.ButtonsBets.Add(button);
			menu.LabelsBets.Add(label);
			menu.SpritesBets.Add(Add<UISprite>(Obj("Sprite", bet.transform)));
			Wire(button, bets, "ButtonBetOnClick");
		}
		// Both scroll buttons share one handler.
		foreach (string name in new[] { "ButtonBetsScrollLeft", "ButtonBetsScrollRight" })
			Wire((UIButton)Widget(menu, name, menu.PanelBetsRight.transform), bets, "ButtonScrollOnClick");
		Wire((UIButton)Widget(menu, "ButtonBetsBack", menu.PanelBetsLeft.transform), bets, "ButtonBackOnClick");
		Wire((UIButton)Widget(menu, "ButtonBetsPlay", menu.PanelBetsRight.transform), bets, "ButtonPlayOnClick");

		var noMoney = (UIPanel)Widget(menu, "PanelNoMoney", ui, false);
		noMoney.alpha = 0;
		Wire((UIButton)Widget(menu, "ButtonNoMoneyOk", noMoney.transform), bets, "ButtonOkOnClick");
		Widget(menu, "ButtonNoMoneyBuy", noMoney.transform);

		var exit = (UIPanel)Widget(menu, "PanelExit", ui, false);
		exit.alpha = 0;
		Widget(menu, "ButtonExitYes", exit.transform);
		Wire((UIButton)Widget(menu, "ButtonExitNo", exit.transform), menu, "HideExitWindow");

		Widget(menu, "MoPubBannerMenu", ui).transform.localPosition = new Vector3(0, -3, 0);
		Widget(menu, "MoPubBannerBets", ui).transform.localPosition = new Vector3(0, 2, 0);
		Widget(menu, "ButtonRecGameplay", ui, false);
		// Runs after the named widgets so they keep their parents; every UIMenu widget field left
		// empty is placed directly under the UI root.
		RemainingWidgets(menu, ui);
		// Play hides the tables, then the menu buttons, then shows the bets panel, in this order.
		Wire(menu.ButtonPlay, menu, "HideTablesScrollView", "HideMenuButtons", "ShowBetsPanel");
	}


	// ---- the table scenes ----

	/// <summary>The match UI: gameplay panels under the top and right anchors, the pause panel and
	/// the results panels, every public widget of UIGame, the buttons wired to the gameplay.</summary>
	static UIGame GameUI()
	{
		Transform ui = UI(out UICamera uiCamera, out UIRoot root);
		UIGame game = Add<UIGame>(Obj("UIGame", ui));
		game.NGUICamera = uiCamera;
		game.Root = root;
		var anchors = new[] { "AnchorTopLeft", "AnchorTop", "AnchorTopRight", "AnchorRight", "AnchorCenter", "AnchorLeft" }
			.ToDictionary(n => n, n => Obj(n, ui).transform);
		// A panel under one of the named anchors; a name not in the list throws.
		UIPanel Panel(string name, string anchor) { return Add<UIPanel>(Obj(name, anchors[anchor])); }

		UIPanel score = Panel("PanelScore", "AnchorTopLeft"), time = Panel("PanelTime", "AnchorTop");
		UIPanel buttons = Panel("PanelButtons", "AnchorTopRight"), volume = Panel("PanelVolume", "AnchorRight");
		// The four gameplay panels stay shown and opaque.
		game.PanelsGameplay = new List<UIPanel> { score, time, buttons, volume };
		Widget(game, "LabelScoreP1", score.transform);
		Widget(game, "LabelScoreP2", score.transform);
		Widget(game, "LabelTime", time.transform);
		Widget(game, "ButtonPause", buttons.transform);
		Widget(game, "ButtonShare", buttons.transform);
		Widget(game, "ButtonVolume", volume.transform);
		Widget(game, "LabelCountdown", anchors["AnchorCenter"]);

		UIPanel pause = Panel("PanelPause", "AnchorCenter");
		game.PanelsPause = new List<UIPanel> { pause };
		foreach (string name in new[] { "ButtonResume", "ButtonMainMenu", "SpriteResumeShadow", "SpriteMainMenuShadow" })
			Widget(game, name, pause.transform);

		UIPanel results = Panel("PanelResults", "AnchorCenter"), left = Panel("PanelResultsLeft", "AnchorLeft"), right = Panel("PanelResultsRight", "AnchorRight");
		game.PanelsResults = new List<UIPanel> { results, left, right };
		foreach (string name in new[] { "LabelResultsWinLoose", "LabelResultsScore", "LabelResultsMoney" })
			Widget(game, name, results.transform);
		Widget(game, "ButtonMainMenuResults", left.transform);
		// The replay button starts inactive.
		Widget(game, "ButtonReplay", right.transform, false);
		RemainingWidgets(game, ui);
		// Pause and results panels start transparent and inactive.
		foreach (UIPanel panel in game.PanelsPause.Concat(game.PanelsResults))
		{
			panel.alpha = 0;
			panel.gameObject.SetActive(false);
		}

		return game;
	}

	static void WireGame(UIGame game, MonoBehaviour gameplay)
	{
		// Both main-menu buttons call the same handler.
		Wire(game.ButtonPause, gameplay, "ButtonPauseOnClick");
		Wire(game.ButtonResume, gameplay, "ButtonResumeOnClick");
		Wire(game.ButtonMainMenu, gameplay, "ButtonMainMenuOnClick");
		Wire(game.ButtonMainMenuResults, gameplay, "ButtonMainMenuOnClick");
		Wire(game.ButtonVolume, gameplay, "ButtonVolumeOnClick");
		Wire(game.ButtonShare, gameplay, "ButtonShareOnClick");
		// Replay is wired only for GameplayTest, so in Classic its button has no handler.
		if (gameplay is GameplayTest)
			Wire(game.ButtonReplay, gameplay, "WatchReplay");
	}

	/// <summary>A reflector prefab for Resources: a box collider of the given size.</summary>
	static GameObject Reflector(string path, string tag, Vector3 size, bool rotating)
	{
		// The object takes the path's last segment as its name:
		// "Reflectors/NewPhysics/RotatingReflector" gives "RotatingReflector".
		GameObject go = Obj(path.Substring(path.LastIndexOf('/') + 1), null, Vector3.zero, tag, LayerReflector);
		Add<BoxCollider>(go).size = size;
		// Rotating reflectors get Torque and Center children, with the Rotator pointed at Center.
		// An OtherReflector whose path contains "Moving" gets a Rotator without a centre, and the
		// static one gets none.
		if (rotating)
		{
			Obj("Torque", go.transform);
			Add<Rotator>(go).Center = Obj("Center", go.transform);
		}
		else if (tag == "OtherReflector" && path.Contains("Moving"))
			Add<Rotator>(go);
		// Registered under the full path for Resources lookups.
		Resources.Register(path, Engine.Prefab(go));
		return go;
	}

	static void Glow()
	{
		Common();
		Reflector("Reflectors/NewPhysics/RotatingReflector", "RotatingReflector", new Vector3(12, 2, 2), true);
		Reflector("Reflectors/NewPhysics/MovingReflector", "OtherReflector", new Vector3(4, 2, 4), false);
		Reflector("Reflectors/NewPhysics/StaticReflector", "OtherReflector", new Vector3(4, 2, 4), false);

		GameplayTest gameplay = Add<GameplayTest>(Obj("GameplayTest"));
		WireGame(GameUI(), gameplay);
		LargeTable();
		GameObject one = Stick("StickOne", new Vector3(0, 0, -30), "PlayerOne");
		Add<PlayerTest>(one).PrefabStickHit = Prefab("StickHit", typeof(RedStickHitPool));
		GameObject two = Stick("StickTwo", new Vector3(0, 0, 30), "PlayerTwo");
		Add<AITest>(two).PrefabStickHit = Prefab("RedStickHit", typeof(RedStickHitPool)).GetComponent<RedStickHitPool>();
		gameplay.StickOne = one;
		gameplay.StickTwo = two;
		// TimeLeft is 120 here and 90 in Classic.
		gameplay.TimeLeft = 120;

		Add<DisplayFPS>(Obj("DisplayFPS"));
		LookAtCamera look = Add<LookAtCamera>(Obj("LookAtCamera", null, new Vector3(30, 0, 0)));
		// Finds the main camera through its tag, falling back to the first camera found.
		look.Camera = Camera.main ?? UnityEngine.Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().First();
		look.Error = 90;
		GameObject viewport = Obj("ViewportCamera", null, new Vector3(0, 50, 0));
		Add<Camera>(viewport);
		UIViewport port = Add<UIViewport>(viewport);
		Transform anchors = Obj("Anchors", viewport.transform).transform;
		// The viewport camera is at y = 50, so these local points land at world (-10, 0, 10) and
		// (10, 0, -10), on the table plane.
		port.topLeft = Obj("Top Left", anchors, new Vector3(-10, -50, 10)).transform;
		port.bottomRight = Obj("Bottom Right", anchors, new Vector3(10, -50, -10)).transform;
	}

	/// <summary>The small table, x ±6 and z ±12: walls whose inner faces stand 0.85 (the puck's
	/// radius) beyond the puck's clamps, a goal mouth 4 wide at each end; the puck moves itself, the
	/// paddles are moved by position (kinematic, passing through as triggers).</summary>
	static void Classic()
	{
		Common(0.27f);
		// Side-wall inner faces are at x = ±6, end walls at z = ±11.4, and the mouth is 4 wide.
		// Pieces are 6 + 2 - 2 = 6 wide, spanning x = 2 to 8; gates are centred at z = ±12.8.
		Table(6, 11.4f, 2, 2);

		GameObject puckObject = Obj("Puck", null, Vector3.zero, "Puck", LayerPuck);
		puckObject.transform.localScale = new Vector3(1.7f, 1, 1.7f);
		// There is no LargeTable here, so no corners or PuckTest; this kinematic puck uses Puck.
		Add<Rigidbody>(puckObject).isKinematic = true;
		Add<MeshCollider>(puckObject);
		Obj("shaiba", puckObject.transform);
		Add<Puck>(puckObject);

		UIGame game = GameUI();
		// Kinematic paddles at z = ∓9. Their scale of 6 from Stick is cut to 1.5, and their
		// colliders become triggers.
		GameObject[] sticks = { Stick("StickOne", new Vector3(0, 0, -9), "PlayerOne", true), Stick("StickTwo", new Vector3(0, 0, 9), "PlayerTwo", true) };
		foreach (GameObject stick in sticks)
		{
			stick.transform.localScale = new Vector3(1.5f, 1, 1.5f);
			stick.GetComponent<SphereCollider>().isTrigger = true;
		}
		Gameplay gameplay = Add<Gameplay>(Obj("Gameplay"));
		gameplay.StickOne = sticks[0];
		gameplay.StickTwo = sticks[1];
		gameplay.TimeLeft = 90;
		WireGame(game, gameplay);
	}
}
