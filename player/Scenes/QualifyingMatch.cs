// The QualifyingMatch scene (the qualifying event): two lanes side by side, each with the six obstacles
// of GameManager.QUALIFYING_EVENT_OBSTACLES along +z (start line, zig-zag, circled cylinder, reverse
// gate, 180 square, finish line), the fences between the lanes, the first player's six wheelchairs on
// the left lane and the second player's six and the CPU competitors on the right one, the players'
// follow cameras and the camera intro, QualifyingMatchGameInfo with an info window per player, the
// screen separator and the pause window. For the CPU: the AI world's objects (AIManager, the walls of
// the right lane and its cylinders as AI obstacles) and the waypoints of the right lane, connected from
// each obstacle's StartObstacleWaypoint to its FinishObstacleWaypoint by a tight and, where the obstacle
// allows one, a wide route, from which AIWorld builds its minimum, maximum and A* paths.
// Built from the parts in Parts.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The lanes' centres along x (first player left, second player or CPU right) and the places along z.
	public static readonly float[] QualifyingLanes = { -5f, 5f };
	public static readonly float[] QualifyingPlaces = { 0f, 10f, 20f, 31f, 42f, 53f };

	static void BuildQualifyingMatch()
	{
		GameObject root = Obj("QualifyingMatch");
		Audio(root, "Match_1", "Match_2");
		Captions(root);
		Quaternion ahead = Quaternion.identity;

		// The windows come first, so that their scripts start before the match control's.
		DisqualifyWindowScript[] disqualify = { DisqualifyWindow(root, "DisqualifyWindow1"), DisqualifyWindow(root, "DisqualifyWindow2") };
		FinishWindowScript[] finish = { QualifyingFinishWindow(root, "FinishWindow1"), QualifyingFinishWindow(root, "FinishWindow2") };
		InfoGUIScript[] info =
		{
			QualifyingInfoWindow(root, "InfoWindow1", disqualify[0], finish[0]),
			QualifyingInfoWindow(root, "InfoWindow2", disqualify[1], finish[1]),
		};
		// The second player's one-button interface reads that player's profile: only with two players.
		OneButtonUI[] oneButton = GameManager.Instance.IsCpuPlaying()
			? new OneButtonUI[] { OneButtonWindow(root, 1, "OneButtonWindow1") }
			: new OneButtonUI[] { OneButtonWindow(root, 1, "OneButtonWindow1"), OneButtonWindow(root, 2, "OneButtonWindow2") };
		PauseWindowScript pause = PauseWindow(root);
		ScreenSeparator(root);
		QualifyingMatchGameInfo gameInfo = Add<QualifyingMatchGameInfo>(Obj("GameInfo", root));
		gameInfo.InfoWindows = info.Select(i => i.GetComponent<BitWindow>()).ToArray();
		gameInfo.OneButtonUIs = oneButton;
		gameInfo.HintPaths = new StaticGuideLinesPath[0];

		// The two courses, the start points and the wheelchairs.
		GameObject[][] courses = new GameObject[2][];
		Transform[] startPoints = new Transform[2];
		WheelchairController[][] players = new WheelchairController[2][];
		for (int lane = 0; lane < 2; lane++)
		{
			GameObject course = Obj("Course" + (lane + 1), root, new Vector3(QualifyingLanes[lane], 0f, 0f));
			courses[lane] = QualifyingCourse(course);
			// Each wheelchair waits on its start line's StartObstacleWaypoint, facing the line.
			startPoints[lane] = Obj("StartPoint" + (lane + 1), root, courses[lane][0].GetComponent<BaseObstacleObject>().StartObstacleWaypoint.transform.position).transform;
			players[lane] = PlayerWheelchairs(Obj("Players" + (lane + 1), root), startPoints[lane].position, ahead, lane + 1);
		}

		// The CPU competitors (one of which the match picks) drive the right lane.
		GameObject cpus = Obj("CpuCompetitors", root);
		WheelchairAIController[] cpuCompetitors = { CpuWheelchair("CpuMan", cpus, startPoints[1].position, ahead), CpuWheelchair("CpuWoman", cpus, startPoints[1].position, ahead) };

		// The AI world: the right lane's waypoints (connected in QualifyingCourse), its walls and its
		// cylinders as obstacles, and the AIManager.
		GameObject ai = Obj("AIWorld", root);
		Add<AIManager>(Obj("AIManager", ai));
		float courseMiddle = (QualifyingPlaces[0] + QualifyingPlaces[QualifyingPlaces.Length - 1]) / 2f;
		float courseLength = QualifyingPlaces[QualifyingPlaces.Length - 1] - QualifyingPlaces[0] + 12f;
		AIWallAt(ai, "WallInner", new Vector3(QualifyingLanes[1] - 4.5f, 0f, courseMiddle), Vector3.right, courseLength);
		AIWallAt(ai, "WallOuter", new Vector3(QualifyingLanes[1] + 4.5f, 0f, courseMiddle), Vector3.left, courseLength);
		foreach (CylinderBehaviour cylinder in courses[1].SelectMany(o => o.GetComponentsInChildren<CylinderBehaviour>()))
			Add<AIColliderObstacle>(cylinder.gameObject);

		// The fences between the lanes: the left one keeps the first player in the left lane, the right
		// one the second player (or the CPU) in the right lane (the match gives them their targets). The
		// stadium's walls keep both in.
		GameObject fences = Obj("Fences", root);
		FenceBehaviour leftFence = Fence(fences, "LeftCompetitorFence", new Vector3(-0.3f, 0f, courseMiddle), Vector3.left, courseLength, null);
		FenceBehaviour rightFence = Fence(fences, "RightCompetitorFence", new Vector3(0.3f, 0f, courseMiddle), Vector3.right, courseLength, null);
		GameObject stadium = Obj("Stadium", root);
		Add<Stadium>(stadium);
		Fence(stadium, "FenceLeft", new Vector3(QualifyingLanes[0] - 6f, 0f, courseMiddle), Vector3.right, courseLength + 20f, null);
		Fence(stadium, "FenceRight", new Vector3(QualifyingLanes[1] + 6f, 0f, courseMiddle), Vector3.left, courseLength + 20f, null);

		// Cameras: one follow camera per player (the second one shows the CPU in a corner), the intro.
		GameObject cameras = Obj("Cameras", root);
		FollowCamera[] playerCameras =
		{
			FollowCamera(cameras, "PlayerCamera1", startPoints[0].position + new Vector3(0f, 2f, -3f)),
			FollowCamera(cameras, "PlayerCamera2", startPoints[1].position + new Vector3(0f, 2f, -3f), 2),
		};
		playerCameras[0].tag = "MainCamera";
		GameObject introCamera = Obj("IntroCamera", cameras);
		Add<Camera>(introCamera);
		TrajectoryPathAnimation intro = CameraIntro(cameras, introCamera, new Vector3(0f, 8f, -15f), new Vector3(0f, 3f, -6f), 3f);

		GameObject audience = Obj("Audience", root);
		AudioSource[] audienceSources = { Add<AudioSource>(Obj("StandLeft", audience, new Vector3(-12f, 2f, 25f))), Add<AudioSource>(Obj("StandRight", audience, new Vector3(12f, 2f, 25f))) };
		AudioSource[] obstacleSources = { Add<AudioSource>(Obj("ObstacleAudience1", audience, new Vector3(-12f, 2f, 10f))), Add<AudioSource>(Obj("ObstacleAudience2", audience, new Vector3(12f, 2f, 40f))) };
		AudioSource finishAudience = Add<AudioSource>(Obj("FinishAudience", audience, new Vector3(0f, 2f, 56f)));

		QualifyingMatchControl match = Add<QualifyingMatchControl>(Obj("MatchControl", root));
		match.FirstPlayerCompetitors_Men = players[0].Take(3).ToArray();
		match.FirstPlayerCompetitors_Women = players[0].Skip(3).ToArray();
		match.SecondPlayerCompetitors_Men = players[1].Take(3).ToArray();
		match.SecondPlayerCompetitors_Women = players[1].Skip(3).ToArray();
		match.CpuCompetitors = cpuCompetitors;
		match.Obstacles = courses[0];
		match.SecondCompetitorObstacles = courses[1];
		match.StartPoints = startPoints;
		match.LeftCompetitorFence = leftFence;
		match.RightCompetitorFence = rightFence;
		match.PlayersCamera = playerCameras;
		match.CameraIntro = intro;
		match.FirstPlayerCameraRect = new Rect(0f, 0f, 0.5f, 1f);
		match.SecondPlayerCameraRect = new Rect(0.5f, 0f, 0.5f, 1f);
		match.CpuCameraRect = new Rect(0.7f, 0.05f, 0.28f, 0.28f);
		Set(match, "showCpuCamera", true);
		match.PauseWindow = pause;
		match.AudienceSources = audienceSources;
		match.ObstacleAudienceSources = obstacleSources;
		match.AudienceMatchFinished = finishAudience;

		Report.Match = () => ReportQualifyingMatch(match);
	}

	// A lane's six obstacles under COURSE, and its waypoint routes.
	static GameObject[] QualifyingCourse(GameObject course)
	{
		Quaternion ahead = Quaternion.identity;
		Func<int, Vector3> at = i => new Vector3(0f, 0f, QualifyingPlaces[i]);
		BaseObstacleObject[] obstacles =
		{
			StartLine("Start", course, at(0), ahead),
			ZigZag("ZigZag", course, at(1), ahead),
			CircledCylinder("CircledCylinder", course, at(2), ahead),
			ReverseGate("ReverseGate", course, at(3), ahead),
			Square180("Square180", course, at(4), ahead),
			FinishLine("Finish", course, at(5), ahead),
		};
		QualifyingRoutes(obstacles);
		return obstacles.Select(o => o.gameObject).ToArray();
	}

	// One step of a route: a point local to the obstacle and the kind of the connection that leads to it.
	struct RouteStep
	{
		public Vector3 Point;
		public ConnectionType Type;
		public Waypoint Named;
		public RouteStep(float x, float z, ConnectionType type = ConnectionType.Normal) { Point = new Vector3(x, 0f, z); Type = type; Named = null; }
		public RouteStep(Waypoint named, ConnectionType type = ConnectionType.Normal) { Point = named.transform.localPosition; Type = type; Named = named; }
	}

	// The waypoint graph of a lane: through each obstacle from its StartObstacleWaypoint to its
	// FinishObstacleWaypoint by one or two routes, and from each finish to the next start.
	static void QualifyingRoutes(BaseObstacleObject[] o)
	{
		StartLineObstacle start = (StartLineObstacle)o[0];
		ZigZagObstacle zigzag = (ZigZagObstacle)o[1];
		CircledCylinderAtan circled = (CircledCylinderAtan)o[2];
		ReverseGateObstacle gate = (ReverseGateObstacle)o[3];
		Square180Obstacle square = (Square180Obstacle)o[4];

		// Start and finish lines: straight across between the cylinders.
		Route(start, "Straight");
		Route(o[5], "Straight");

		// Zig-zag: the start waypoint stands back, so that the wheelchair is already on its side of the
		// centre line when it reaches the entry line. Tight: in from the left, across the first line
		// before the right cylinder, round the middle one on its right, back across the second line.
		// Wide: the mirror from the right, swinging further out (past the right start point).
		zigzag.StartObstacleWaypoint.transform.localPosition = new Vector3(0f, 0f, -4.8f);
		Route(zigzag, "Tight", new RouteStep(zigzag.LeftStartPoint), new RouteStep(0.7f, -1.6f), new RouteStep(0.8f, 0f), new RouteStep(0.7f, 1.2f), new RouteStep(-0.6f, 2.4f));
		Route(zigzag, "Wide", new RouteStep(1.0f, -2.9f), new RouteStep(-0.9f, -1.6f), new RouteStep(-1.0f, 0f), new RouteStep(-0.9f, 1.2f), new RouteStep(0.8f, 2.5f));

		// Circled cylinder: clockwise round it, close (through its clockwise and anticlockwise waypoints,
		// north and south of it) or wide, then out of its zone.
		Vector3 c = circled.CylinderPosition.localPosition;
		Route(circled, "Tight", Circle(c, 1.2f, circled.ClockwiseWaypoint, circled.AnticlockwiseWaypoint));
		Route(circled, "Wide", Circle(c, 1.9f, null, null));

		// Reverse gate: stop before the entry line, turn round and back through the gate, on until the
		// wheelchair can turn again clear of the cylinders.
		Route(gate, "Back", new RouteStep(0f, -2.4f, ConnectionType.Careful), new RouteStep(gate.GatePassedWaypoint, ConnectionType.Backwards), new RouteStep(0f, 2.1f, ConnectionType.Backwards));

		// 180 square: in forward to its centre, turn there and back out across the exit.
		Route(square, "Back", new RouteStep(square.SquareCenterWaypoint, ConnectionType.Careful), new RouteStep(0f, 2.2f, ConnectionType.Backwards));

		for (int i = 0; i + 1 < o.Length; i++) Connect(o[i].FinishObstacleWaypoint, o[i + 1].StartObstacleWaypoint, ConnectionType.Normal);
	}

	// Clockwise round the cylinder at C (seen from above: west, north, east, south, west again),
	// from just past the entry line to past the full turn.
	static RouteStep[] Circle(Vector3 c, float r, Waypoint north, Waypoint south)
	{
		List<RouteStep> steps = new List<RouteStep>();
		foreach (float degrees in new[] { 15f, 50f, 90f, 130f, 180f, 230f, 270f, 310f, 345f, 380f })
		{
			if (degrees == 90f && north != null) { steps.Add(new RouteStep(north)); continue; }
			if (degrees == 270f && south != null) { steps.Add(new RouteStep(south)); continue; }
			float a = degrees * Mathf.Deg2Rad;
			steps.Add(new RouteStep(c.x - r * Mathf.Cos(a), c.z + r * Mathf.Sin(a)));
		}
		return steps.ToArray();
	}

	// Waypoints under the obstacle for STEPS, connected from its start waypoint to its finish waypoint.
	static void Route(BaseObstacleObject obstacle, string name, params RouteStep[] steps)
	{
		GameObject route = Obj("Route" + name, obstacle.gameObject);
		Waypoint previous = obstacle.StartObstacleWaypoint;
		for (int i = 0; i < steps.Length; i++)
		{
			Waypoint next = steps[i].Named ?? Waypoint(route, name + (i + 1), steps[i].Point, 0.3f);
			Connect(previous, next, steps[i].Type);
			previous = next;
		}
		Connect(previous, obstacle.FinishObstacleWaypoint, ConnectionType.Normal);
	}

	static void Connect(Waypoint from, Waypoint to, ConnectionType type)
	{
		from.Connections.Add(new Connection(from, to, type, true, 0f));
	}

	// A CPU competitor: an electric wheelchair driven by the AI controller (its steering behaviours and
	// navigator come with it), as the second player.
	static WheelchairAIController CpuWheelchair(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		Wheelchair chair = WheelchairBody<Wheelchair>(name, parent, position, rotation);
		WheelchairAIController cpu = Add<WheelchairAIController>(chair.gameObject);
		cpu.PlayerIndex = 2;
		// Avoiding the cylinders only nudges the CPU off its path: the path goes between them.
		cpu.GetComponent<SlalomSteeringBehavioursComponent>().ObstacleAvoidanceWeight = 0.05f;
		return cpu;
	}

	// A wall of the AI world: a vertical plane whose positive side (NORMAL) is inside the lane.
	static AIWall AIWallAt(GameObject parent, string name, Vector3 point, Vector3 normal, float width)
	{
		return Add<AIWall>(Plane(parent, name, point, normal, width).gameObject);
	}

	// The finish window of a player in the qualifying event: who won, replay and exit.
	static FinishWindowScript QualifyingFinishWindow(GameObject parent, string name)
	{
		BitWindow w = Window(parent, name);
		Child<BitLabel>(w.gameObject, "lbTitle", "WON_UPPER");
		Child<BitLabel>(w.gameObject, "lbText");
		Child<BitButton>(w.gameObject, "btRestart");
		Child<BitButton>(w.gameObject, "btExit", "EXIT");
		return Add<FinishWindowScript>(w.gameObject);
	}

	// A player's info window: the course time, the info text and the notices (no obstacle and penalty
	// times in the qualifying event); it opens that player's disqualify and finish windows.
	static InfoGUIScript QualifyingInfoWindow(GameObject parent, string name, DisqualifyWindowScript disqualify, FinishWindowScript finish)
	{
		InfoGUIScript info = InfoWindow(parent, disqualify, finish, name);
		foreach (string part in new[] { "Penalization Group Time", "Obstacle Group Time" })
			UnityEngine.Object.DestroyImmediate(info.transform.Find(part).gameObject);
		info.DisqualifyWindowQualifying = disqualify;
		info.FinishWindowQualifying = finish;
		return info;
	}

	// The screen separator: the shadow round the CPU's corner view, the bar between the two players'
	// halves and their names; hidden until the match shows them.
	static ScreenSeparatorScript ScreenSeparator(GameObject parent)
	{
		BitWindow w = Window(parent, "ScreenSeparator", true);
		foreach (string picture in new[] { "cpuScreenShadow", "screenSplitBar", "player1NameBg", "player2NameBg" })
			Picture(w.gameObject, picture, picture).Visible = false;
		Child<BitLabel>(w.gameObject, "lbPlayer1").Visible = false;
		Child<BitLabel>(w.gameObject, "lbPlayer2").Visible = false;
		return Add<ScreenSeparatorScript>(w.gameObject);
	}

	// What the `state` command prints of the qualifying event: the match state and opponent, then for
	// each competitor its state, course time, the obstacle to do and where its wheelchair is; for the
	// CPU also the waypoint it drives to.
	static void ReportQualifyingMatch(QualifyingMatchControl match)
	{
		if (!match) return;
		GameManager gm = GameManager.Instance;
		Console.WriteLine("match: " + match.CurrentMatchState + (gm.IsCpuPlaying()
			? ", against the CPU (" + gm.Difficulty + ", " + gm.DifficultyStruct.MaxSpeed + " km/h)"
			: ", two players") + (gm.AllowLooserFinishOnQualifying ? ", the loser may finish" : ""));
		BaseObstacleObject[][] courses = QualifyingField<BaseObstacleObject[][]>(match, "coursesObstacles");
		int[] indexes = QualifyingField<int[]>(match, "actualObstacleIndexes");
		Chronometer[] timers = QualifyingField<Chronometer[]>(match, "matchTimers");
		for (int p = 1; p <= 2; p++)
		{
			GameObject chair = match.GetWheelchair(p);
			if (!chair) continue;
			WheelchairController controller = chair.GetComponent<WheelchairController>();
			int index = indexes[p - 1];
			string obstacle = index < courses[p - 1].Length ? courses[p - 1][index].name + " (" + courses[p - 1][index].CurrentState + ")" : "none";
			Vector3 at = chair.transform.position;
			Console.WriteLine(string.Format("{0}: {1}, {2}, time {3}, obstacle {4}/{5} {6}, at x {7:0.00} z {8:0.00}, heading {9:0}, speed {10:0.00}",
				controller is WheelchairAIController ? "cpu" : "player" + p, chair.name, match.GetPlayerCurrentState(p), timers[p - 1],
				Math.Min(index + 1, courses[p - 1].Length), courses[p - 1].Length, obstacle, at.x, at.z, chair.transform.eulerAngles.y, controller.CurrentSpeed));
			SlalomSteeringBehavioursComponent steering = chair.GetComponent<SlalomSteeringBehavioursComponent>();
			if (steering != null && steering.CurrentPath != null && steering.CurrentPath.IsValid)
			{
				SlalomPath path = steering.CurrentPath;
				Waypoint next = path.CurrentWaypoint();
				Console.WriteLine("cpu path: " + path.Waypoints + " waypoints, to " + next.transform.parent.name + "/" + next.name + " (" + path.CurrentConnection().ConnectionType + ")");
			}
		}
	}

	static T QualifyingField<T>(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new ArgumentException(name);
	}
}
