// The start: a console host doing the engine's part. It boots the chosen app, runs frames and reads
// typed commands (see README.md), printing the screen after each one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// These count the shares, URLs and errors already printed and the game service screens already
	/// shown, so Print reports only what is new since the last command.
	/// </summary>
	static int urlsShown, errorsShown, uiShown, sharesShown;

	static int Main(string[] args)
	{
		// Environment variables give defaults for the app folder and the save directory;
		// command-line pairs override them.
		string app = Environment.GetEnvironmentVariable("GAME_APP") ?? "drawlineclassic";
		string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
		// Arguments are read as flag-value pairs. An unknown flag is ignored, and a trailing flag
		// with no value is dropped because the loop stops at the last complete pair.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--app") app = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
		}
		Directory.CreateDirectory(data);
		Resources.appFolder = app;
		Application.persistentDataPath = Path.GetFullPath(data);
		Boot();
		// Half a second of frames lets the boot scene settle before the first screen is printed.
		Engine.Run(0.5f);
		Print();
		string line;
		// Runs until input ends or the app asks to quit. Blank lines and lines starting with # are
		// skipped as comments.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// A command that throws, such as one naming a missing object, prints its message and
			// the loop goes on. Only quit ends the loop, by Run returning false.
			try { if (!Run(line)) break; }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			Print();
		}
		// Preferences are flushed on the way out so that records set during the session are kept.
		PlayerPrefs.Save();
		return 0;
	}

	// The objects the first scene file holds.
	public static void Boot()
	{
		// Components are added between BeginLoad and EndLoad, as during a scene load.
		Engine.BeginLoad();
		var main = new GameObject("Main");
		main.AddComponent<Camera>();
		main.AddComponent<tk2dCamera>();
		main.AddComponent<Director>();
		main.AddComponent<RootContainer>();
		main.AddComponent<DataMigration>();
		main.AddComponent<AutoSync>();
		main.AddComponent<ReviewHelper>();
		main.AddComponent<BGHandler>();
		SceneAssets.Wire(main);
		Engine.EndLoad();
	}

	static bool Run(string line)
	{
		// Words are split on spaces and w[0] is the command. A missing argument raises an
		// exception, which Main catches and prints.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "send":
				// The optional third word is either a value or @path naming a tapped item.
				Send(w[1], w[2], w.Length < 4 ? null : w[3]);
				Engine.Run(0.5f);
				return true;
			case "drag":
				{
					// Each word after drag is an x,y screen point in invariant culture. For
					// example, drag 10,20 30,20 presses at (10,20), moves to (30,20) and lifts
					// there.
					Drag(w.Skip(1).Select(p => p.Split(',')).Select(p => new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture))));
					Engine.Run(0.5f);
					return true;
				}
			case "key":
				// Always presses Escape, whatever words follow.
				Input.PressKey(KeyCode.Escape);
				Engine.Run(0.5f);
				return true;
			case "alert":
				// Any answer other than yes counts as no.
				NativeDialog.Answer(w[1] == "yes");
				Engine.Run(0.5f);
				return true;
			case "wait":
				Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
				return true;
			case "gui":
				// The PlatformTest object is created under Main on first use and reused after
				// that.
				if (UnityEngine.Object.FindObjectOfType(typeof(PlatformTest)) == null)
					((GameObject)UnityEngine.Object.Instantiate(Resources.Load("PlatformTest"))).transform.parent = GameObject.Find("Main").transform;
				// The label is the rest of the line, so it may contain spaces. The console text is
				// cleared first so that only this press's output is shown.
				string label = line.Substring(3).Trim();
				PriveLio.DebugStreamer.message = string.Empty;
				GUILayout.Press(label);
				Engine.Run(0.5f);
				// With no label, the buttons from the last frame are listed. With a label, the
				// console text the press produced is shown, or a notice if no button had that
				// label.
				Console.WriteLine(w.Length == 1 ? "buttons: " + string.Join(" | ", GUILayout.lastButtons)
					: GUILayout.lastButtons.Contains(label) ? "console: " + PriveLio.DebugStreamer.message.Trim() : "no button labelled " + label);
				return true;
			// Does nothing itself, since the screen is printed after every command anyway.
			case "show":
				return true;
			case "quit":
				return false;
		}
		Console.WriteLine("unknown command: " + w[0]);
		return true;
	}

	// A path from a root; "name#2" is the third child of that name (copies of one prefab share it).
	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		Transform t = null;
		foreach (string part in parts)
		{
			string[] n = part.Split('#');
			// For example, Main/Panel#1/Label takes the root named Main, then its second child
			// named Panel, then that child's first child named Label. The first step searches only
			// objects with no parent.
			int skip = n.Length > 1 ? int.Parse(n[1]) : 0;
			IEnumerable<Transform> pool = t == null ? Engine.AllObjects.Where(g => g.transform.parent == null).Select(g => g.transform) : t.Cast<Transform>();
			t = pool.Where(c => c.name == n[0]).Skip(skip).FirstOrDefault();
			// Any step that matches nothing fails the whole path with an exception.
			if (t == null) throw new Exception("no object " + path);
		}
		return t.gameObject;
	}

	// What a tap delivers: the message to the target, with a value or the tapped item (@path). The engine
	// delivers no tap to a hidden object or one whose collider is off: such a tap is refused with a line.
	public static void Send(string target, string method, string arg)
	{
		// With an @ argument both the target and the item must be tappable. The first one that is
		// not is reported, and nothing is sent.
		bool item = arg != null && arg.StartsWith("@");
		foreach (string path in item ? new[] { target, arg.Substring(1) } : new[] { target })
		{
			GameObject tapped = Find(path);
			BoxCollider collider = tapped.GetComponent<BoxCollider>();
			// An active object with no BoxCollider counts as tappable.
			if (!tapped.activeInHierarchy || collider != null && !collider.enabled)
			{
				Console.WriteLine("no tap: " + (tapped.activeInHierarchy ? "the collider of " + path + " is off" : path + " is hidden"));
				return;
			}
		}
		// The target is looked up again to send the message; with no argument the message carries
		// null.
		Find(target).SendMessage(method, arg == null ? null : item ? Tapped(arg.Substring(1)) : Value(arg));
	}

	// What a tap on that object hands its target: the object's tk2dUIItem, else the object.
	public static object Tapped(string path)
	{
		GameObject item = Find(path);
		object tk = item.GetComponent<tk2dUIItem>();
		return tk ?? item;
	}

	// A finger pressed on the first point, moved over the others and lifted on the last.
	public static void Drag(IEnumerable<Vector2> points)
	{
		// With no points the finger is lifted at the origin without ever having been pressed.
		Vector2 last = Vector2.zero;
		// Two steps per point give the frames time to see each press or move before the next point
		// arrives.
		foreach (Vector2 p in points) { Input.SetMouse(p, true); Engine.Step(); Engine.Step(); last = p; }
		Input.SetMouse(last, false);
	}

	static object Value(string s)
	{
		int i; float f; bool b;
		// The parse order decides the type: 3 becomes an int, 3.5 a float, true a bool, and
		// anything else stays a string.
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		if (bool.TryParse(s, out b)) return b;
		return s;
	}

	static void Print()
	{
		var sb = new StringBuilder();
		sb.AppendLine("== scene: " + Scene.CurrentSceneName() + (Scene.IsPopupOpen() ? "  popup: " + Scene.CurrentPopupName() : ""));
		sb.AppendLine("theme: " + BMThemeHelper.ThemeName + "  volume: " + AudioListener.volume + "  banner: " + (AdMobHelper.IsBannerVisible ? AdMobHelper.GetBannerHeightInPixel() + " px" : "none"));
		// Each active root with a Camera, other than Main, is printed as a section with its texts
		// and puzzle boards.
		foreach (GameObject root in Engine.AllObjects.Where(g => g.transform.parent == null && g.activeSelf && g.name != "Main" && g.GetComponent<Camera>() != null))
		{
			sb.AppendLine("[" + root.name + "]");
			Texts(root.transform, root.name, sb);
			foreach (PuzzleCtrl puzzle in root.GetComponentsInChildren(typeof(PuzzleCtrl)).Cast<PuzzleCtrl>()) Board(puzzle, sb);
		}
		if (NativeDialog.Current != null)
		{
			var d = NativeDialog.Current;
			sb.AppendLine("dialog: " + d.title + " | " + d.message + " [" + d.ok + (d.cancel != null ? " / " + d.cancel : "") + "]");
		}
		var service = Social.Active as UnityEngine.SocialPlatforms.Local;
		// A game service screen is reported once each time the shown count grows, with all scores
		// and the distinct achievement ids.
		if (service != null && service.shownUICount > uiShown)
		{
			uiShown = service.shownUICount;
			sb.AppendLine("game service " + service.lastShownUI + ": scores " + string.Join(", ", service.scores.Select(s => s.Key + "=" + s.Value)) + "; achievements " + string.Join(", ", service.progress.Select(p => p.Key).Distinct()));
		}
		// Each tag and each run of whitespace in the page HTML is replaced by a space.
		if (PoweruiManager.isDisplayed) sb.AppendLine("page: " + Regex.Replace(PowerUI.UI.Html, "<[^>]*>|\\s+", " ").Trim());
		// Each loop resumes at its counter, so only entries added since the previous Print appear.
		// Line breaks in shared text are shown as \n.
		for (; sharesShown < Etcetera.shares.Count; sharesShown++) sb.AppendLine("share: " + Etcetera.shares[sharesShown].subject + " | " + Etcetera.shares[sharesShown].message.Replace("\n", "\\n"));
		for (; urlsShown < Application.openedURLs.Count; urlsShown++) sb.AppendLine("url: " + Application.openedURLs[urlsShown]);
		for (; errorsShown < Debug.errors.Count; errorsShown++) sb.AppendLine("log error: " + Debug.errors[errorsShown]);
		Console.Write(sb.ToString());
	}

	// A puzzle's board as text (legend in README.md).
	static void Board(PuzzleCtrl puzzle, StringBuilder sb)
	{
		// Cells are sorted by row, then by column. So cells[1] is the next cell in the top row
		// whenever that row has two or more cells.
		var cells = puzzle.GetComponentsInChildren(typeof(Cell)).Cast<Cell>().OrderBy(c => c.y).ThenBy(c => c.x).ToList();
		if (cells.Count < 2) return;
		Camera cam = Scene.FindCameraForObject(puzzle.gameObject);
		Vector3 a = cam.WorldToScreenPoint(cells[0].transform.position), b = cam.WorldToScreenPoint(cells[1].transform.position);
		// Pitch is the screen x distance between those two cells; for example, cells at x 40 and
		// 100 give a pitch of 60 px.
		sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  board: top-left cell at {0:0},{1:0}, pitch {2:0} px", a.x, a.y, b.x - a.x));
		// The letter is the flow colour's index in Const.FlowColors: index 0 gives A or a, index 2
		// gives C or c. Upper case marks a terminal, lower case a covering flow.
		Func<FlowHole, bool, char> letter = (h, up) => (char)((up ? 'A' : 'a') + Array.IndexOf(Data.Const.FlowColors, h.color));
		// Each cell prints two characters. The first is # for a block, * for a hub, a terminal's
		// letter, the first covering flow's letter, or a dot. The second is the second covering
		// flow's letter, or a mark indexed by eType: space for normal, # block, + cross, = bridge,
		// % bend.
		foreach (var row in cells.GroupBy(c => c.y))
			sb.AppendLine("  " + string.Join(" ", row.Select(c => "" + (c.type == Cell.eType.BLOCK ? '#' : c.isMultiHole ? '*' : c.flowHole != null ? letter(c.flowHole, true) : c.startHole != null ? letter(c.startHole, false) : '.')
				+ (c.listStartHole.Count > 1 ? letter(c.listStartHole[1], false) : " #+=%"[(int)c.type]))));
	}

	static void Texts(Transform t, string path, StringBuilder sb)
	{
		foreach (Transform child in t)
		{
			// Inactive children and their whole subtrees are skipped.
			if (!child.gameObject.activeSelf) continue;
			string p = path + "/" + child.name;
			// When a child has several of these components, the switch state wins over
			// tk2dTextMesh, which wins over TextMesh.
			string text = null;
			var tm = child.GetComponent<TextMesh>();
			if (tm != null) text = tm.text;
			var tk = child.GetComponent<tk2dTextMesh>();
			if (tk != null) text = tk.text;
			var sw = child.GetComponent<IOSSwitch>();
			if (sw != null) text = sw.IsOn ? "[on]" : "[off]";
			// Text under a disabled renderer is not printed, but the child's own children are
			// still visited.
			if (!string.IsNullOrEmpty(text) && (child.renderer == null || child.renderer.enabled))
				sb.AppendLine("  " + p.Substring(p.IndexOf('/') + 1) + ": " + text.Replace("\n", "\\n"));
			Texts(child, p, sb);
		}
	}
}
