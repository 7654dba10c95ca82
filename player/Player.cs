// Does Unity's part for the game: loads a scene by the name of its root component, creates what
// the scene would hold, and calls its components frame by frame with the input the user types.
// It holds no game logic. Tests drive the game through the same loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
	public static readonly string[] Scenes = { "GameMain", "Boot", "Simple", "SoundPluginTest", "test_sound", "test_tk" };
	static readonly string[] Buttons = { "Down", "Right", "Left", "Up", "Circle", "Cross", "Square", "Triangle", "Start", "Select", "LB", "RB" };
	public const int FrameRate = 30;
	public static string LeftFor;		// a scene asked for that the project does not hold
	public static bool Quit;			// Application.Quit() was called, or "quit" typed
	public static int FrameCount;
	public static readonly List<Exception> Errors = new List<Exception>();
	static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
	static readonly Queue<string> lines = new Queue<string>();
	static string[] held = new string[0];	// what the current line holds
	static int holdFrames;
	static bool thenRelease;			// a released frame follows each press
	static TextReader input;			// where more lines come from when the queue is empty

	static Player()
	{
		Assembly.Load("Plugins");	// Unity loads every assembly of the project at start
	}

	// dotnet run --project player -- <Scene> [--frames N] [--save DIR] [--debug] [--logo-skip] < input
	public static int Main(string[] args)
	{
		int frames = -1;
		string scene = null;
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--frames": frames = int.Parse(args[++i]); break;
			case "--save": Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.GetFullPath(args[++i])); break;
			case "--debug": Sys.DEBUGMODE = true; break;
			case "--logo-skip": Sys.LOGO_SKIP = true; break;
			default: scene = args[i]; break;
			}
		}
		if (!Scenes.Contains(scene)) {
			Console.Error.WriteLine("usage: player <" + string.Join("|", Scenes) + "> [--frames N] [--save DIR] [--debug] [--logo-skip] < input");
			return 2;
		}
		input = Console.In;
		Load(scene);
		while (!Quit && LeftFor == null && (frames < 0 ? HasInput() : FrameCount < frames)) {
			Frame();
		}
		End();
		return Errors.Count == 0 ? 0 : 1;
	}

	// Loads the scene: the old scene's objects go, the camera and the scene's own objects come.
	public static void Load(string scene)
	{
		foreach (GameObject go in GameObject.AllObjects) {
			if (go != null && go.transform.parent == null) UnityEngine.Object.Destroy(go);
		}
		started.Clear();
		LeftFor = null;
		Console.WriteLine("[player] scene " + scene);
		new GameObject("Main Camera").AddComponent<Camera>();
		Component root = new GameObject(scene).AddComponent(Type.GetType(scene + ", Assembly-CSharp"));
		switch (scene) {
		case "GameMain":
			((GameMain)root).framerate = FrameRate;
			break;
		case "Simple":
			((Simple)root).framerate = FrameRate;
			new GameObject("View");
			break;
		case "Boot":
			new GameObject("EndButton").AddComponent<ButtonScript>();
			new GameObject("DetailButton").AddComponent<ButtonScript>();
			((Boot)root).text = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
			((Boot)root).btntext = new GameObject("BtnText").AddComponent<UnityEngine.UI.Text>();
			break;
		}
	}

	// Queues typed lines: "<Button|KeyCode>[+...] [frames]", "touch X Y [frames]", "click X Y",
	// "keypad N", "press NAME", "dialog 1|2", "allow", "deny", "wait N", "pause", "resume", "quit".
	// X and Y are screen pixels from the top left.
	public static void Feed(params string[] typed)
	{
		foreach (string l in typed) lines.Enqueue(l);
	}

	public static bool Pending { get { return holdFrames > 0 || lines.Count > 0; } }

	// An open native dialog holds the device's input: the game gets none.
	static bool DialogOpen { get { return unity.plugins.dialog.NativeDialog.IsOpen || com.evvator.unityandroidaccessor.UnityAndroidDialog.IsOpen; } }

	static bool HasInput()
	{
		if (Pending) return true;
		string l = input == null ? null : input.ReadLine();
		if (l == null) return false;
		lines.Enqueue(l);
		return true;
	}

	// One frame: the input of this frame, then Awake and Start for new components, Update, OnGUI,
	// OnPreRender and OnPostRender, then the scene change or quit that the frame asked for.
	public static void Frame()
	{
		while (holdFrames == 0 && HasInput()) {
			Take(lines.Dequeue());
		}
		List<KeyCode> keys = new List<KeyCode>();
		List<string> buttons = new List<string>();
		List<Touch> touches = new List<Touch>();
		Vector3? mouse = null;
		int mouseButtons = 0;
		float wheel = 0f;
		if (holdFrames > 0) {
			holdFrames--;
			for (int i = 0; i < held.Length && !DialogOpen; i++) {
				string h = held[i];
				KeyCode k;
				if (h == "touch" || h == "click" || h == "wheel") {
					Vector2 p = new Vector2 { x = float.Parse(held[i + 1]), y = Screen.height - float.Parse(held[i + 2]) };
					if (h == "touch") touches.Add(new Touch { fingerId = 0, position = p });
					else mouse = new Vector3(p.x, p.y, 0f);
					if (h == "click") mouseButtons = 1;
					if (h == "wheel") wheel = float.Parse(held[i + 3]);
					i += h == "wheel" ? 3 : 2;
				} else if (Buttons.Contains(h)) {
					buttons.Add(h);
				} else if (Enum.TryParse(h, true, out k)) {
					keys.Add(k);
				}
			}
			if (holdFrames == 0) {
				held = new string[0];
				if (thenRelease) holdFrames = 1;
				thenRelease = false;
			}
		}
		Input.HostSetFrame(keys, buttons, touches, mouse, mouseButtons, wheel);
		Time.HostAdvance(1f / FrameRate);
		MonoBehaviour[] all = GameObject.AllBehaviours();
		MonoBehaviour[] fresh = all.Where(b => !started.Contains(b)).ToArray();
		foreach (MonoBehaviour b in fresh) started.Add(b);
		Send(fresh, "Awake");
		Send(fresh, "Start");
		Send(all, "Update");
		Send(all, "OnGUI");
		Send(all, "OnPreRender");
		Send(all, "OnPostRender");
		FrameCount++;
		string level = Application.HostTakeLevelRequest();
		if (level != null) {
			if (Scenes.Contains(level)) Load(level);
			else { LeftFor = level; Console.WriteLine("[player] scene change to " + level + " (not in the project)"); }
		}
		if (Application.HostQuitRequested) Quit = true;
	}

	static void Take(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		switch (w[0]) {
		case "wait": held = new string[0]; holdFrames = int.Parse(w[1]); return;
		case "pause": Send(GameObject.AllBehaviours(), "OnApplicationPause", true); return;
		case "resume": Send(GameObject.AllBehaviours(), "OnApplicationPause", false); return;
		case "quit": Quit = true; return;
		case "touch": held = w.Take(3).ToArray(); holdFrames = w.Length > 3 ? int.Parse(w[3]) : 2; break;
		case "click": held = w.Take(3).ToArray(); holdFrames = 1; break;
		case "wheel": held = w.Take(4).ToArray(); holdFrames = 1; break;	// the mouse wheel at x y scrolls n pixels
		case "dialog":	// the open dialog's button: 1 yes/OK, 2 no/cancel
			if (unity.plugins.dialog.NativeDialog.IsOpen) unity.plugins.dialog.NativeDialog.Press(int.Parse(w[1]));
			else com.evvator.unityandroidaccessor.UnityAndroidDialog.Press(int.Parse(w[1]));
			held = new string[0]; holdFrames = 1; break;
		case "allow": case "deny": UniAndroidPermission.Answer(w[0] == "allow"); held = new string[0]; holdFrames = 1; break;
		case "keypad": if (!DialogOpen) Util.SetKey(int.Parse(w[1])); held = new string[0]; holdFrames = 1; break;	// a phone key (0-9 digits, 10 *, 11 #) for one frame
		case "press":	// a shown button's onClick, as the Boot scene wires it: ButtonScript's <name>Push
			GameObject button = DialogOpen ? null : GameObject.Find(w[1]);
			if (button != null) Send(new MonoBehaviour[] { button.GetComponent<ButtonScript>() }, w[1] + "Push");
			held = new string[0]; holdFrames = 1; break;
		default: held = w[0].Split('+'); holdFrames = w.Length > 1 ? int.Parse(w[1]) : 2; break;
		}
		thenRelease = true;
	}

	public static void End()
	{
		Send(GameObject.AllBehaviours().Where(started.Contains).ToArray(), "OnApplicationQuit");	// to those whose Start ran
		Console.WriteLine("[player] end after " + FrameCount + " frames");
	}

	static void Send(MonoBehaviour[] behaviours, string message, params object[] args)
	{
		foreach (MonoBehaviour b in behaviours) {
			if (b == null) continue;
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
			if (m == null) continue;
			try {
				m.Invoke(b, args);
			} catch (TargetInvocationException e) {
				Errors.Add(e.InnerException);
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}
}
