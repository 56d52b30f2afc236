// The tutorial scenes, built from the parts in Parts.cs.
// VariableCourseMatchTutorial: the fixed course of the timing event (start, 180, circled cylinder, 180, eight,
// 360, 180, ramp, reverse gate, finish) with the timing-event tutorial (index 0) and one tutorial per obstacle
// of the course, its index being the obstacle's place in the course, as ObstacleTutorialsMenu selects them
// (4 and 7 are the second and third 180° squares, which no button selects).
// QualifyingMatchTutorial: one qualifying lane as in QualifyingMatch (start, zig-zag, circled cylinder, reverse
// gate, 180, finish) with the qualifying-event tutorial (index 0) and the zig-zag (index 1).
// Each has TutorialMatchControl with its Tutorials (a SlalomTutorial with its subtitles file and a
// WheelchairAnimation that moves the wheelchair through SimpleBezierCurveScript patches), the obstacles on their
// places, the wheelchair with its tutorial controller and follow camera, TutorialGameInfo with one guide-line
// path per tutorial and the TutorialInfoGUIScript window with its "Tutorial Time Control Group" buttons, and
// the pause window.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static void BuildVariableCourseMatchTutorial()
	{
		float[] z = { 0f, 11f, 22f, 33f, 47f, 60f, 71f, 82f, 93f, 104f };
		GameObject root = Obj("VariableCourseMatchTutorial");
		Audio(root, "Tutorials");
		Captions(root);
		GameObject o = Obj("Obstacles", root);
		Quaternion ahead = Quaternion.identity;
		TutorialGameInfo info;
		TutorialMatchControl control = TutorialScene(root, z, out info, new BaseObstacleObject[]
		{
			StartLine("Start", o, Ahead(z[0]), ahead), Square180("Square180A", o, Ahead(z[1]), ahead), CircledCylinder("CircledCylinder", o, Ahead(z[2]), ahead),
			Square180("Square180B", o, Ahead(z[3]), ahead), EightFigure("EightFigure", o, Ahead(z[4]), ahead), Square360("Square360", o, Ahead(z[5]), ahead),
			Square180("Square180C", o, Ahead(z[6]), ahead), Ramp("Ramp", o, Ahead(z[7]), ahead), ReverseGate("ReverseGate", o, Ahead(z[8]), ahead),
			FinishLine("Finish", o, Ahead(z[9]), ahead),
		});

		// The whole course in 33 s, from behind the start line to past the finish; then each obstacle in 10 s.
		Vector3[] course = new[] { -1.5f, 5.5f, 16.5f, 27.5f, 40f, 53.5f, 65.5f, 76.5f, 87.5f, 98.5f, 108f }.Select(Ahead).ToArray();
		Vector3[] straight = { Ahead(-6), Ahead(-2), Ahead(2), Ahead(6) };
		Vector3[] circled = { Ahead(-6), new Vector3(-0.2f, 0, 0), new Vector3(1.2f, 0, 1.4f), new Vector3(2.6f, 0, 0), new Vector3(1.2f, 0, -1.4f), new Vector3(-0.2f, 0, 0), Ahead(6) };
		// Round the near cylinder anticlockwise, round the far one clockwise, then out on the left.
		Vector3[] eight = { Ahead(-7), new Vector3(0.06f, 0, -2f), new Vector3(1.06f, 0, -3f), new Vector3(2.06f, 0, -2f), new Vector3(1.06f, 0, -0.94f), new Vector3(0.06f, 0, 0.12f),
			new Vector3(1.06f, 0, 1.12f), new Vector3(2.06f, 0, 0.12f), new Vector3(1.06f, 0, -0.94f), new Vector3(0.06f, 0, -2f), Ahead(7) };
		TutorialSet(control, info, "TimingEvent", 33f, course, z, new[]
		{
			("Start", straight), ("Square180", straight), ("CircledCylinder", circled), ("Square180", straight), ("EightFigure", eight),
			("Square360", straight), ("Square180", straight), ("Platform", straight), ("ReverseGate", straight), ("Finish", straight),
		});
	}

	static void BuildQualifyingMatchTutorial()
	{
		float[] z = { 0f, 10f, 20f, 31f, 42f, 53f };
		GameObject root = Obj("QualifyingMatchTutorial");
		Audio(root, "Tutorials");
		Captions(root);
		GameObject o = Obj("Obstacles", root);
		Quaternion ahead = Quaternion.identity;
		TutorialGameInfo info;
		TutorialMatchControl control = TutorialScene(root, z, out info, new BaseObstacleObject[]
		{
			StartLine("Start", o, Ahead(z[0]), ahead), ZigZag("ZigZag", o, Ahead(z[1]), ahead), CircledCylinder("CircledCylinder", o, Ahead(z[2]), ahead),
			ReverseGate("ReverseGate", o, Ahead(z[3]), ahead), Square180("Square180", o, Ahead(z[4]), ahead), FinishLine("Finish", o, Ahead(z[5]), ahead),
		});

		// In on the left, across the first line to the right of the middle cylinder, back across the second line.
		Vector3[] zigzag = { new Vector3(-0.8f, 0, -6f), new Vector3(-0.8f, 0, -3f), new Vector3(0.8f, 0, -1.2f), new Vector3(0.8f, 0, 0.3f), new Vector3(-0.8f, 0, 2.5f), Ahead(6) };
		Vector3[] lane = new[] { Ahead(-1.5f) }.Concat(zigzag.Skip(1).Select(p => p + Ahead(z[1]))).Concat(new[] { Ahead(57) }).ToArray();
		TutorialSet(control, info, "QualifyingEvent", 24f, lane, z.Skip(1).ToArray(), new[] { ("ZigZag", zigzag) });
	}

	static Vector3 Ahead(float z) { return new Vector3(0, 0, z); }

	// What both scenes share: the obstacles on their places (Z), the wheelchair behind the start line with its
	// tutorial controller and camera, the game info with its window, the pause window and the match control.
	static TutorialMatchControl TutorialScene(GameObject root, float[] z, out TutorialGameInfo info, BaseObstacleObject[] obstacles)
	{
		GameObject places = Obj("ObstaclePlaces", root);
		GameObject chair = WheelchairBody<Wheelchair>("Wheelchair", root, Ahead(-1.5f), Quaternion.identity).gameObject;
		WheelchairController controller = Add<WheelchairTutorialController>(chair);
		foreach (BaseObstacleObject obstacle in obstacles) obstacle.PlayerController = controller;

		FollowCamera camera = FollowCamera(root, "PlayerCamera", Ahead(-1.5f) + new Vector3(0f, 2f, -3f));
		camera.tag = "MainCamera";
		camera.Target = chair.transform;
		camera.Controller = controller;

		info = Add<TutorialGameInfo>(Obj("GameInfo", root));
		info.InfoWindows = new[] { TutorialInfoWindow(root) };

		TutorialMatchControl control = Add<TutorialMatchControl>(Obj("MatchControl", root));
		control.PlayerController = controller;
		control.PlayerCamera = camera;
		control.PauseWindow = PauseWindow(root);
		control.Obstacles = obstacles.Select(o => o.gameObject).ToArray();
		control.ObstaclePlaces = z.Select((p, i) => Obj("Place" + i, places, Ahead(p)).transform).ToArray();

		TutorialGameInfo shown = info;
		Report.Match = () => ReportTutorial(control, shown);
		return control;
	}

	// The tutorials of a scene: index 0, NAME, plays the whole LANE in SECONDS; then a tutorial per obstacle,
	// through its points (relative to its place Z) in ten seconds: three to come in, four for the obstacle,
	// three to leave. Each has its guide lines along its trajectory, HintPaths[index], that its subtitles show.
	static void TutorialSet(TutorialMatchControl control, TutorialGameInfo info, string name, float seconds, Vector3[] lane, float[] z, (string, Vector3[])[] obstacles)
	{
		GameObject parent = Obj("Tutorials", control.gameObject);
		GameObject guides = Obj("GuideLines", info.gameObject);
		GameObject chair = control.PlayerController.gameObject;
		float[] lengths = Enumerable.Range(1, lane.Length - 1).Select(i => Vector3.Distance(lane[i - 1], lane[i])).ToArray();

		List<SlalomTutorial> tutorials = new List<SlalomTutorial> { Tutorial(parent, 0, name, chair, lengths.Select(l => l * seconds / lengths.Sum()).ToArray(), lane) };
		List<StaticGuideLinesPath> paths = new List<StaticGuideLinesPath> { GuidePath(guides, "Guide0", lane) };
		for (int i = 0; i < obstacles.Length; i++)
		{
			Vector3[] points = obstacles[i].Item2.Select(p => p + Ahead(z[i])).ToArray();
			int last = points.Length - 2;
			float[] times = Enumerable.Range(0, last + 1).Select(k => k == 0 || k == last ? 3f : 4f / (last - 1)).ToArray();
			tutorials.Add(Tutorial(parent, i + 1, obstacles[i].Item1, chair, times, points, obstacles[i].Item1 == "ReverseGate"));
			paths.Add(GuidePath(guides, "Guide" + (i + 1), points));
		}
		control.Tutorials = tutorials.ToArray();
		info.HintPaths = paths.ToArray();
	}

	// Tutorial INDEX with the subtitles file NAME.xml: its WheelchairAnimation moves the wheelchair through the
	// points, a straight SimpleBezierCurveScript patch between each two lasting its seconds. The wheelchair
	// faces +z, or -z for a tutorial done backwards.
	static SlalomTutorial Tutorial(GameObject parent, int index, string name, GameObject chair, float[] seconds, Vector3[] points, bool backwards = false)
	{
		GameObject go = Obj(index + " " + name, parent);
		SlalomTutorial tutorial = Add<SlalomTutorial>(go);
		tutorial.SubtitlesFile = Path.Combine("Assets", "Resources", "Subtitles", name + ".xml");

		GameObject path = Obj("Trajectory", go);
		WheelchairAnimation animation = Add<WheelchairAnimation>(path);
		animation.Target = chair;
		tutorial.TrajectoryAnimation = animation;

		GameObject[] marks = points.Select((p, i) => Obj("Point" + i, path, p)).ToArray();
		if (backwards) marks[0].transform.rotation = Quaternion.Euler(0, 180, 0);
		animation.Patches = new GameObject[seconds.Length];
		for (int i = 0; i < seconds.Length; i++)
		{
			SimpleBezierCurveScript patch = Add<SimpleBezierCurveScript>(Obj("Patch" + i, path));
			patch.InitialPoint = marks[i];
			patch.FinalPoint = marks[i + 1];
			Set(patch, "totalTime", seconds[i]);
			patch.ResetControlPoints();
			animation.Patches[i] = patch.gameObject;
		}
		return tutorial;
	}

	// The in-game window: the times with their frames, the notification pictures and flags, the subtitle lines
	// and the time control buttons, by the names TutorialInfoGUIScript finds them.
	static BitWindow TutorialInfoWindow(GameObject root)
	{
		BitWindow window = Window(root, "TutorialInfo", true);
		GameObject w = window.gameObject;
		Add<TutorialInfoGUIScript>(w);

		GameObject g = Child<BitGroup>(w, "Obstacle notification group").gameObject;
		InfoPicture(g, "Disqualified img", "Disqualified");
		InfoPicture(g, "Obstacle cleared img", "ObstacleCleared");
		InfoPicture(g, "Obstacle started img", "ObstacleStarted");
		g = Child<BitGroup>(w, "Group Time").gameObject;
		InfoPicture(g, "Course time frame", "Frame");
		Child<BitLabel>(g, "Course Time");
		g = Child<BitGroup>(w, "Penalization Group Time").gameObject;
		Child<BitLabel>(g, "Penalization Time");
		Child<BitLabel>(g, "Penalization Time Plus");
		InfoPicture(w, "Penalization time frame", "Frame");
		g = Child<BitGroup>(w, "Obstacle Group Time").gameObject;
		Child<BitLabel>(g, "Obstacle Time");
		InfoPicture(g, "Obstacle time frame", "Frame");
		g = Child<BitGroup>(w, "Info text group").gameObject;
		Child<BitLabel>(g, "Info text lbl");
		Child<BitLabel>(g, "SubInfo text lbl");
		g = Child<BitGroup>(w, "Flags group").gameObject;
		InfoPicture(g, "Red Flag img", "RedFlag");
		InfoPicture(g, "White Flag img", "WhiteFlag");
		g = Child<BitGroup>(w, "Tutorial Time Control Group").gameObject;
		Child<BitButton>(g, "Rwd Bt", "<<");
		Child<BitButton>(g, "Play Bt", "Play");
		Child<BitButton>(g, "Fwd Bt", ">>");
		return window;
	}

	static void InfoPicture(GameObject parent, string name, string image)
	{
		Child<BitPicture>(parent, name).Image = new Texture { name = image };
	}

	// The `state` lines of a tutorial: which one plays, its state, speed and time, where the wheelchair is
	// and which guide lines show.
	static readonly FieldInfo tutorialTimer = typeof(SlalomTutorial).GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic);

	static void ReportTutorial(TutorialMatchControl control, TutorialGameInfo info)
	{
		if (!control || !info) return;
		int index = GameManager.Instance.SelectedTutorial;
		SlalomTutorial tutorial = control.Tutorials[index];
		Timer timer = (Timer)tutorialTimer.GetValue(tutorial);
		System.Console.WriteLine("tutorial: " + tutorial.name + ", " + control.CurrentState + ", speed " + GameManager.Instance.TutorialSpeed
			+ ", time " + timer.GetElapsed().ToString("0.00") + " of " + tutorial.TrajectoryAnimation.TotalTime.ToString("0.00") + " s");
		Vector3 p = control.PlayerController.transform.position;
		System.Console.WriteLine("wheelchair: " + p.x.ToString("0.00") + ", " + p.z.ToString("0.00")
			+ "; guide lines: " + string.Join(" ", Enumerable.Range(0, info.HintPaths.Length).Where(i => info.HintPaths[i].PathVisible).DefaultIfEmpty(-1).Select(i => i < 0 ? "none" : i.ToString())));
	}
}
