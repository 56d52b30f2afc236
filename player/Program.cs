// The start: does Unity's part and no more. It registers the scene loader, loads the first scene,
// steps frames at a fixed time step, reads typed commands and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 0.02f;
	static bool quit;

	public static int Main(string[] args)
	{
		// Invariant culture for the main thread and for later threads, so float.Parse and the
		// "0.##" formatting use a dot as the decimal mark whatever the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.SceneLoader = Scenes.Build;
		// The handler sets quit, which ends both the input loop below and any running wait.
		Application.QuitHandler = () => { Console.WriteLine("quit: the game ended"); quit = true; };
		Engine.LoadScene("Splash", false);
		Step();

		string line;
		while (!quit && (line = Console.In.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped, so a script of commands can carry
			// its own remarks.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			// A failing command, such as a bad number or an unknown key name, is reported and the
			// next line still runs.
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		return 0;
	}

	static void Step() { Engine.Step(FrameTime); }

	static void Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string arg = w.Length > 1 ? w[1] : null;
		// Names may hold spaces: a path or name is all the words after the command, or all but the last
		// where a value follows.
		string all = string.Join(" ", w.Skip(1)), head = string.Join(" ", w.Skip(1).Take(w.Length - 2)), last = w[w.Length - 1];
		// For "set MainMenu/AllOptions/groupSliders/sliderGameSpeed 2", head is the slider's path
		// and last is "2"; for a one-word command head is empty and last is the command itself.
		switch (w[0])
		{
			case "click": Act(all, c => c.Click()); break;
			// Only a BitToggle is clicked; any other control yields false and is reported as not
			// taking the action.
			case "toggle": Act(all, c => c is BitToggle && c.Click()); break;
			case "set": Act(head, c => Set(c, last)); break;
			case "select": Act(head, c => c is BitList && ((BitList)c).Select(int.Parse(last))); break;
			case "axis": Input.SetAxis(head, float.Parse(last)); break;
			case "button": Input.PressButton(all); Step(); break;
			case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); break;
			case "key":
				KeyCode code = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
				foreach (BitWindow win in Windows()) win.PressKey(code);
				Step();
				break;
			case "wait":
				// Half a frame comes off the target so float drift in Time.time cannot add a step:
				// "wait 0.1" from 0 aims at 0.09 and stops at 0.1 after five steps, not a sixth at
				// 0.0999.
				float until = Time.time + float.Parse(arg) - FrameTime / 2;
				while (!quit && Time.time < until) Step();
				break;
			case "screen": Screen(); break;
			case "state": Report.Print(); break;
			case "add": Add(arg, w.Length > 2 ? w[2] : null); break;
			case "quit": quit = true; break;
			default: Console.WriteLine("error: unknown command " + w[0]); break;
		}
	}

	// Finds the object at a scene path: a root object's name, then its children's names.
	public static GameObject Find(string path)
	{
		if (path == null) return null;
		// Splits at the first slash only: "MainMenu/Options/btBack" gives the root name "MainMenu"
		// and the rest "Options/btBack", which Transform.Find follows down the children.
		string[] parts = path.Split(new[] { '/' }, 2);
		foreach (GameObject root in Engine.GameObjects.Where(g => g.transform.parent == null && g.name == parts[0]).ToArray())
		{
			Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
			if (t != null) return t.gameObject;
		}
		return null;
	}

	static void Act(string path, Func<BitControl, bool> action)
	{
		GameObject go = Find(path);
		BitControl control = go ? go.GetComponent<BitControl>() : null;
		if (control == null) Console.WriteLine("error: no control at " + path);
		else if (!action(control)) Console.WriteLine("error: " + path + " does not take that now");
		// A frame runs even after an error, so each click, toggle, set or select advances time by
		// exactly one frame.
		Step();
	}

	static bool Set(BitControl c, string value)
	{
		if (c is BitHorizontalSlider) return ((BitHorizontalSlider)c).Slide(float.Parse(value));
		if (c is BitTextField) return ((BitTextField)c).Type(value);
		// A toggle already at the asked value counts as done without a click; otherwise the
		// click's own result is returned.
		if (c is BitToggle) return ((BitToggle)c).Value == bool.Parse(value) || c.Click();
		return false;
	}

	static BitWindow[] Windows() { return Engine.GameObjects.SelectMany(g => g.GetComponents<BitWindow>()).Where(win => win.IsShown).ToArray(); }

	static void Screen()
	{
		foreach (BitWindow win in Windows())
		{
			Console.WriteLine("[" + win.transform.root.name + (win.transform.parent == null ? "" : "/" + win.name) + "] " + win.Text);
			foreach (BitControl c in win.GetComponentsInChildren<BitControl>())
			{
				// Groups and nested windows are skipped but their children are not, since
				// GetComponentsInChildren reaches every level.
				if (c == win || !c.IsShown || c is BitWindow || c is BitGroup) continue;
				string text = c.Text;
				if (c is BitToggle) text += " [" + (((BitToggle)c).Value ? "x" : " ") + "]";
				if (c is BitHorizontalSlider) text += " = " + ((BitHorizontalSlider)c).Value.ToString("0.##");
				if (c is BitList)
				{
					BitList list = (BitList)c;
					text += " {" + string.Join(", ", list.Model.Select((m, i) => (list.SelectedItems.Contains(m) ? "*" : "") + list.ItemText(i))) + "}";
				}
				if (c is BitPicture && c.Content.image != null) text += " (" + c.Content.image.name + ")";
				string path = c.name;
				// The printed path is relative to the window, built by walking up the parents
				// until the window's transform.
				for (Transform t = c.transform.parent; t != win.transform; t = t.parent) path = t.name + "/" + path;
				Console.WriteLine("  " + path + (c.Enabled ? "" : " (disabled)") + ": " + text);
			}
		}
	}

	static void Add(string typeName, string path)
	{
		Type type = typeof(GameManager).Assembly.GetType(typeName);
		if (type == null) { Console.WriteLine("error: no type " + typeName); return; }
		GameObject go = path == null ? null : Find(path);
		// Without a path the new object is named after the type; a path that finds nothing becomes
		// the new object's name as a whole.
		if (!go) go = new GameObject(path ?? typeName);
		go.AddComponent(type);
		Console.WriteLine("added " + typeName + " to " + go.name);
		Step();
	}
}
