using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The qualifying event (jobs 10 and 11): against the CPU to a result, two players to the finish, pause
// and restart, through the player's QualifyingMatch scene; then the AI paths the CPU rests on, in process.
public class QualifyingTests
{
	const string Qualifying = "wait 8\nclick MainMenu/ProfileSelection/btGuest\nclick MainMenu/MainMenu/btPlay\nclick MainMenu/Play/btQualifyingEvent\n";
	const string Cpu = "MainMenu/QualifyingEventCPU/";
	const string Match = "QualifyingMatch/";

	// The player's drive along a lane (both lanes are alike), from pressing the throttle to past the finish.
	static string Drive { get { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "qualifying-drive.txt")); } }

	// A match against the CPU at DIFFICULTY, the intro over and the players' wheelchairs waiting at the start.
	static string AgainstCpu(string difficulty, bool continuePlaying = true)
	{
		// The allow-finish option starts on (the loser may finish), so it is toggled only to turn
		// it off.
		return "click MainMenu/QualifyingEvent/btQualifyingMatchCPU\ntoggle " + Cpu + "groupDifficulty/tg" + difficulty + "\n" +
			(continuePlaying ? "" : "toggle " + Cpu + "tgAllowFinish\n") + "click " + Cpu + "btQualifyingMatchCPU\nwait 8\n";
	}

	[Fact]
	public void AgainstTheCpuWhoFinishesFirstWins()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Very easy: the player is first; the CPU, far behind, may still finish ("continue playing").
			string easy = run.Play(Qualifying + AgainstCpu("VeryEasy") + "state\n" + Drive + "wait 0.5\nstate\nscreen\n");
			// The CPU's speed follows the difficulty: 1.5 km/h at VeryEasy and 12 km/h at
			// VeryHard.
			Assert.Contains("match: Starting, against the CPU (VeryEasy, 1.5 km/h), the loser may finish", easy);
			Assert.Contains("player1: ManElectric, Finished, time 00:52", easy);
			Assert.Matches(Window("FinishWindow1", "lbTitle: YOU WIN!"), easy);
			Assert.Contains("match: Running", easy);
			// Half a second after the player finished, the CPU is still on the second of six
			// obstacles.
			Assert.Matches("cpu: Cpu(Man|Woman), OutsideObstacle, time 00:5., obstacle 2/6 ZigZag", easy);

			// Very hard, without "continue playing": the CPU is first and that ends the match for the player.
			string hard = run.Play(Qualifying + AgainstCpu("VeryHard", false) + Drive + "state\nscreen\n");
			// The line ends here, with no note that the loser may finish.
			Assert.Contains("match: Finished, against the CPU (VeryHard, 12 km/h)\n", hard);
			Assert.Matches("cpu: Cpu(Man|Woman), Finished, time 00:4\\d, obstacle 6/6", hard);
			Assert.Matches(Window("DisqualifyWindow1", "lbTitle: DISQUALIFIED\n  lbText: The other player finished first."), hard);
			Assert.DoesNotContain("FinishWindow1", hard);
			Assert.DoesNotContain("exception", hard);
		}
	}

	[Fact]
	public void TwoPlayersEachOnTheirOwnInputToTheFinish()
	{
		using (PlayerRun run = new PlayerRun())
		{
			const string W = "MainMenu/Wheelchair/", P = "MainMenu/QualifyingEventPlayer/groupProfiles/";
			run.Play("wait 8\nclick MainMenu/ProfileSelection/btNewProfile\nset " + W + "groupName/txtName Ana\ntoggle " + W + "groupSex/tgWoman\nclick " + W + "btAccept\n" +
				"click MainMenu/MainMenu/btOptions\nclick MainMenu/Options/btVideo\nset MainMenu/Video/groupBrightness/sliderBrightness 0.3\nset MainMenu/Video/groupContrast/sliderContrast 1.4\nclick MainMenu/Video/btAccept\n");

			// The guest against Ana, who drives the same way on the second controller a second later.
			string output = run.Play(Qualifying + "click MainMenu/QualifyingEvent/btQualifyingMatchPlayer\nclick " + P + "btChangeProfile\nselect " + P + "lsProfiles 0\n" +
				"screen\nclick " + P + "btPlay\nwait 8\nscreen\n" + TwoPlayers(Drive, 1.0) + "wait 1\nstate\nscreen\n");
			Assert.Contains("groupProfiles/btPlay: Play against Ana", output);
			Assert.Contains("lbPlayer1: Player 1\n  lbPlayer2: Player 2", output);
			Assert.Contains("camera PlayerCamera1: brightness 0, contrast 1\ncamera PlayerCamera2: brightness 0.3, contrast 1.4", output);
			Assert.Contains("match: Finished, two players", output);
			Assert.Contains("player1: ManElectric, Finished, time 00:52", output);
			Assert.Contains("player2: WomanElectric, Finished, time 00:53", output);
			Assert.Matches(Window("FinishWindow1", "lbTitle: YOU WIN!"), output);
			Assert.Matches(Window("DisqualifyWindow2", "lbTitle: DISQUALIFIED\n  lbText: The other player finished first."), output);
		}
	}

	[Fact]
	public void PauseStopsTheMatchAndRestartPutsBothAtTheStart()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string output = run.Play(Qualifying + AgainstCpu("VeryHard") + "axis Vertical 1\nwait 5\nstate\nbutton Pause\nwait 2\nstate\nscreen\n" +
				"axis Vertical 0\nclick " + Match + "PauseWindow/btRestart\nstate\nscreen\n");
			// Split on each state print. Skip drops the text before the first one, so states[i] is
			// the i-th state's output.
			string[] states = output.Split(new[] { "state: " }, StringSplitOptions.None).Skip(1).ToArray();
			Assert.Contains("match: Running", states[0]);
			Assert.Contains("player1: ManElectric, InsideObstacle, time 00:01, obstacle 1/6 Start (FinishingObstacle)", states[0]);
			// Paused: nothing moves, and the pause window shows.
			Assert.StartsWith("SinglePlayerQualifyingMatch (paused)", states[1]);
			// Two seconds of pause leave both positions and both times unchanged.
			Assert.Equal(Line(states[0], "player1:"), Line(states[1], "player1:"));
			Assert.Equal(Line(states[0], "cpu:"), Line(states[1], "cpu:"));
			Assert.Contains("[QualifyingMatch/PauseWindow]", states[1]);
			// Restart: both wait at their start line again, the course time back to nought.
			Assert.Contains("match: Starting", states[2]);
			// The player waits in the left lane at x -5 and the CPU in the right one at x 5, both
			// at z -2.5.
			Assert.Contains("player1: ManElectric, InsideObstacle, time 00:00, obstacle 1/6 Start (Inside), at x -5.00 z -2.50", states[2]);
			Assert.Matches("cpu: Cpu(Man|Woman), InsideObstacle, time 00:00, obstacle 1/6 Start \\(Inside\\), at x 5.00 z -2.50", states[2]);
			Assert.Contains("Info text lbl: Throttle when ready", states[2]);
			Assert.DoesNotContain("[QualifyingMatch/PauseWindow]", states[2]);
		}
	}

	[Fact]
	public void StartingTheWrongObstacleDisqualifiesThatPlayer()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Left round the zig-zag, then back into the lane across the circled cylinder's line.
			string output = run.Play(Qualifying + AgainstCpu("VeryEasy") + "axis Vertical 1\nwait 5\naxis Horizontal -1\nwait 0.5\naxis Horizontal 0\nwait 3\naxis Horizontal 1\nwait 0.5\naxis Horizontal 0\nwait 6.3\n"
				+ "axis Horizontal 1\nwait 0.5\naxis Horizontal 0\nwait 2.2\naxis Horizontal -1\nwait 0.5\naxis Horizontal 0\nwait 2\nstate\nscreen\n");
			Assert.Contains("match: Finished", output);
			Assert.Contains("player1: ManElectric, Disqualified", output);
			Assert.Matches(Window("DisqualifyWindow1", "lbTitle: DISQUALIFIED\n  lbText: You started the wrong obstacle."), output);
			Assert.DoesNotContain("exception", output);
		}
	}

	[Fact]
	public void WithoutAnIntroCameraTwoPlayersStartEachWithACamera()
	{
		using (new PlayerRun().InProcess())
		{
			// A scene without the intro camera, two players, the CPU camera option off.
			GameManager.Instance.LoadGameConfiguration("Guest", 1);
			GameManager.Instance.LoadGameConfiguration("Guest", 2);
			// With no intro camera and no CPU camera, the match itself must switch on both player
			// cameras.
			QualifyingMatchControl match = QualifyingAITests.Build(GameDifficultyType.Normal, GameManager.GameStates.TwoPlayersQualifyingMatch, m => { m.CameraIntro = null; m.ShowCPUCamera = false; });
			try
			{
				Engine.Step(0.02f);
				Assert.Equal(QualifyingMatchStates.Starting, match.CurrentMatchState);
				Assert.True(match.PlayersCamera[0].enabled && match.PlayersCamera[1].enabled);
				// The second camera's component and its object are checked too, not only its
				// control's flag.
				Assert.True(match.PlayersCamera[1].camera.enabled && match.PlayersCamera[1].gameObject.active);
			}
			finally { QualifyingAITests.Leave(); }
		}
	}

	[Fact]
	public void ANavigationTestInTheMenusLeavesTheCpuItsWorld()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// The test behaviour looks for the AI world where there is none; the match after it still has one.
			string output = run.Play(Qualifying.Replace("btGuest\n", "btGuest\nadd NavigationTest2\nwait 0.1\n") + AgainstCpu("VeryHard") + "axis Vertical 1\nwait 5\nstate\n");
			Assert.Matches("cpu: Cpu(Man|Woman), InsideObstacle, time 00:01, obstacle 1/6 Start \\(FinishingObstacle\\)", output);
			// At VeryHard the CPU's path through its lane has 32 waypoints.
			Assert.Contains("cpu path: 32 waypoints", output);
			Assert.DoesNotContain("TypeInitializationException", output);
		}
	}

	// A window of the match as `screen` prints it, with its first controls.
	static string Window(string name, string controls)
	{
		// The escaped header and the rest of its line come first, then the controls indented two
		// spaces on the next line. Both texts are matched literally.
		return System.Text.RegularExpressions.Regex.Escape("[QualifyingMatch/" + name + "]") + "[^\n]*\n  " + System.Text.RegularExpressions.Regex.Escape(controls);
	}

	static string Line(string text, string start)
	{
		// First throws when no line starts with START, which fails the test.
		return text.Split('\n').First(l => l.StartsWith(start));
	}

	// The first player's drive with the second player's on the second controller's axes, DELAY seconds
	// behind it; the second player presses the throttle during the countdown too, then lets it go.
	static string TwoPlayers(string drive, double delay)
	{
		double end;
		// END is the drive's total waiting time.
		List<Tuple<double, string, string>> first = Timeline(drive, out end);
		// The second player touches the throttle at 0.01 for 0.1 s during the countdown.
		List<Tuple<double, string, string>> second = new List<Tuple<double, string, string>>
		{
			Tuple.Create(0.0, "VerticalController2", "0.01"), Tuple.Create(0.1, "VerticalController2", "0"),
		};
		// This is the first axis event after time 0. Events at time 0 are not copied for the
		// second player.
		double go = first.First(e => e.Item1 > 0).Item1;
		// From then on the second player repeats each axis change DELAY seconds later, on the axis
		// name with Controller2 appended, so Vertical becomes VerticalController2.
		second.AddRange(first.Where(e => e.Item1 >= go).Select(e => Tuple.Create(e.Item1 + delay, e.Item2 + "Controller2", e.Item3)));
		StringBuilder commands = new StringBuilder();
		double now = 0;
		// OrderBy is stable, so at equal times the first player's events come before the second
		// player's.
		foreach (Tuple<double, string, string> e in first.Concat(second).OrderBy(e => e.Item1))
		{
			// Waits are written only for real gaps, and events within a microsecond share one
			// instant. The invariant culture keeps the decimal point a dot.
			if (e.Item1 > now + 1e-6) commands.Append("wait " + (e.Item1 - now).ToString("0.###", CultureInfo.InvariantCulture) + "\n");
			now = Math.Max(now, e.Item1);
			commands.Append("axis " + e.Item2 + " " + e.Item3 + "\n");
		}
		// Waits until the second player's drive has ended. With END 60, DELAY 1 and the last event
		// at 55, this gives "wait 6".
		commands.Append("wait " + (end + delay - now).ToString("0.###", CultureInfo.InvariantCulture) + "\n");
		return commands.ToString();
	}

	// The axis commands of a command file with the time at which each is given.
	static List<Tuple<double, string, string>> Timeline(string commands, out double end)
	{
		List<Tuple<double, string, string>> events = new List<Tuple<double, string, string>>();
		double t = 0;
		// Blank lines and lines beginning with # are skipped.
		foreach (string line in commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
		{
			string[] w = line.Split(' ');
			// Only axis and wait lines count; other commands add no event and take no time. The
			// lines "wait 2", "axis Vertical 1", "wait 3" give one event at 2 and END 5.
			if (w[0] == "axis") events.Add(Tuple.Create(t, w[1], w[2]));
			else if (w[0] == "wait") t += double.Parse(w[1], CultureInfo.InvariantCulture);
		}
		end = t;
		return events;
	}
}

// The AI paths that the CPU rests on, in this process: the qualifying scene built for a match against the
// CPU, and the AIWorld made from its right lane's waypoints.
public class QualifyingAITests
{
	[Fact]
	public void MinimumAndMaximumTreesGoTightAndWideThroughTheSixObstacles()
	{
		using (new PlayerRun().InProcess())
		{
			QualifyingMatchControl match = Build(GameDifficultyType.VeryHard);
			try
			{
				List<Waypoint> best = Waypoints(AIWorld.Instance.GetPath());
				// Difficulty alone picks the tree: VeryHard gives the minimum one and VeryEasy the
				// maximum one.
				GameManager.Instance.Difficulty = GameDifficultyType.VeryEasy;
				List<Waypoint> worst = Waypoints(AIWorld.Instance.GetPath());

				foreach (List<Waypoint> path in new[] { best, worst })
				{
					// From the start line's start waypoint to the finish line's finish waypoint, each obstacle in turn.
					Assert.Same(match.GetObstacle(2, 0).StartObstacleWaypoint, path.First());
					Assert.Same(match.GetObstacle(2, 5).FinishObstacleWaypoint, path.Last());
					int[] starts = Enumerable.Range(0, 6).Select(i => path.IndexOf(match.GetObstacle(2, i).StartObstacleWaypoint)).ToArray();
					int[] finishes = Enumerable.Range(0, 6).Select(i => path.IndexOf(match.GetObstacle(2, i).FinishObstacleWaypoint)).ToArray();
					for (int i = 0; i < 6; i++)
					{
						// Each obstacle's start precedes its finish, which precedes the next
						// obstacle's start, so the path keeps the obstacles in order.
						Assert.True(starts[i] >= 0 && starts[i] < finishes[i] && (i == 5 || finishes[i] < starts[i + 1]), "obstacle " + i);
					}
					Assert.Contains(((ReverseGateObstacle)match.GetObstacle(2, 3)).GatePassedWaypoint, path);
					Assert.Contains(((Square180Obstacle)match.GetObstacle(2, 4)).SquareCenterWaypoint, path);
				}
				// The minimum tree goes round the zig-zag and the circled cylinder close, the maximum one wide.
				Assert.Contains(((ZigZagObstacle)match.GetObstacle(2, 1)).LeftStartPoint, best);
				Assert.Contains(((CircledCylinderAtan)match.GetObstacle(2, 2)).ClockwiseWaypoint, best);
				Assert.DoesNotContain(best, w => w.transform.parent.name == "RouteWide");
				Assert.Equal(new[] { "ZigZag", "CircledCylinder" }, worst.Where(w => w.transform.parent.name == "RouteWide").Select(w => w.transform.parent.parent.name).Distinct());
				// The wide routes must make the maximum path more than 2 units longer.
				Assert.True(Length(best) < Length(worst) - 2f, Length(best) + " " + Length(worst));

				// A tree searched again, and one made without nodes on a lane with a way back over the start
				// line, find the same way; joined with an empty path it stays as it is.
				Waypoint start = match.GetObstacle(2, 0).StartObstacleWaypoint, finish = match.GetObstacle(2, 5).FinishObstacleWaypoint;
				DijkstraSearchAlgorithm<MinimumSearchComparer> again = new DijkstraSearchAlgorithm<MinimumSearchComparer>(start, AIWorld.Instance.Waypoints);
				again.Search();
				// Searching a second time must not change the result.
				again.Search();
				Assert.Equal(best, Waypoints(again.GetPath(finish)));
				Waypoint overTheLine = match.GetObstacle(2, 0).FinishObstacleWaypoint;
				// A connection from the start line's finish back to the start makes a cycle that
				// the search must neither loop on nor take.
				overTheLine.Connections.Add(new Connection(overTheLine, start, ConnectionType.Normal, true, 0f));
				// No waypoint list is given here; only the source is set.
				DijkstraSearchAlgorithm<MinimumSearchComparer> bare = new DijkstraSearchAlgorithm<MinimumSearchComparer>();
				bare.Source = start;
				bare.Search();
				Assert.Equal(best, Waypoints(bare.GetPath(finish)));
				Assert.Equal(best, Waypoints(SlalomPath.Combine(again.GetPath(finish), new SlalomPath(new List<Connection>()))));
			}
			finally { Leave(); }
		}
	}

	[Fact]
	public void AStarReachesTheFinishWaypointFromEachObstacle()
	{
		using (new PlayerRun().InProcess())
		{
			QualifyingMatchControl match = Build(GameDifficultyType.Normal);
			try
			{
				Waypoint finish = match.GetObstacle(2, 5).FinishObstacleWaypoint;
				AStarSearchAlgorithm<EuclideanDistanceHeuristic> astar = new AStarSearchAlgorithm<EuclideanDistanceHeuristic>();
				astar.SetDestination(finish, false);
				for (int i = 0; i < 6; i++)
				{
					Waypoint start = match.GetObstacle(2, i).StartObstacleWaypoint;
					astar.SetSource(start, false);
					Assert.True(astar.Search(), "from obstacle " + i);
					List<Waypoint> path = Waypoints(astar.GetPath());
					Assert.Same(start, path.First());
					Assert.Same(finish, path.Last());
				}
				// From the start it is the shortest way, as the minimum tree's; at the finish the estimate is
				// the way's length, nothing more to go.
				astar.SetSource(match.GetObstacle(2, 0).StartObstacleWaypoint, true);
				GameManager.Instance.Difficulty = GameDifficultyType.VeryHard;
				// With VeryHard, GetPath returns the minimum tree's way, and the lengths must
				// agree to three decimal places.
				Assert.Equal(Length(Waypoints(AIWorld.Instance.GetPath())), Length(Waypoints(astar.GetPath())), 3);
				// The cost stored for the finish, looked up by instance ID, equals the path's
				// length.
				Assert.Equal(Length(Waypoints(astar.GetPath())), astar.GetCost(finish.GetInstanceID()), 3);

				// Normal: the maximum tree's way up to an obstacle, then A* on to the finish.
				GameManager.Instance.Difficulty = GameDifficultyType.Normal;
				for (int i = 0; i < 5; i++)
				{
					SlalomPath normal = AIWorld.Instance.GetPath();
					Assert.True(normal.IsValid);
					Assert.Same(match.GetObstacle(2, 0).StartObstacleWaypoint, Waypoints(normal).First());
					Assert.Same(finish, Waypoints(normal).Last());
				}
			}
			finally { Leave(); }
		}
	}

	[Fact]
	public void SteeringHeadsForTheNextWaypointAndPassesOnWhenThere()
	{
		using (new PlayerRun().InProcess())
		{
			QualifyingMatchControl match = Build(GameDifficultyType.VeryHard);
			try
			{
				// One step of 0.02 s runs a first frame before the CPU's components are used.
				Engine.Step(0.02f);
				GameObject cpu = match.GetWheelchair(2);
				Assert.NotNull(cpu.GetComponent<WheelchairAIController>());
				SlalomSteeringBehavioursComponent steering = cpu.GetComponent<SlalomSteeringBehavioursComponent>();
				SlalomPath path = AIWorld.Instance.GetPath();
				steering.CurrentPath = path;

				// On the first waypoint: passed at once, it heads straight on for the start line's finish waypoint.
				Vector3 force = steering.CalculateForward();
				Assert.Same(match.GetObstacle(2, 0).FinishObstacleWaypoint, path.CurrentWaypoint());
				Assert.True(Vector3.Dot(force.normalized, Vector3.forward) > 0.99f, force.ToString());

				// Before the zig-zag, facing ahead: it steers left for the zig-zag's left start point.
				ZigZagObstacle zigzag = (ZigZagObstacle)match.GetObstacle(2, 1);
				while (path.CurrentWaypoint() != zigzag.LeftStartPoint) path.SetNextWaypoint();
				cpu.transform.position = zigzag.StartObstacleWaypoint.transform.position;
				cpu.transform.rotation = Quaternion.identity;
				force = steering.CalculateForward();
				Vector3 toward = (zigzag.LeftStartPoint.transform.position - cpu.transform.position).normalized;
				Assert.True(force.x < 0f && Vector3.Dot(force.normalized, toward) > 0.95f, force + " toward " + toward);

				// Close to it, it passes on to the next one, across the first line to the right.
				cpu.transform.position = zigzag.LeftStartPoint.transform.position + new Vector3(0.1f, 0f, -0.1f);
				force = steering.CalculateForward();
				Assert.Equal("Tight2", path.CurrentWaypoint().name);
				Assert.True(force.x > 0f, force.ToString());
			}
			finally { Leave(); }
		}
	}

	[Fact]
	public void AheadAndBehindAreTheWheelchairsOwn()
	{
		using (new PlayerRun().InProcess())
		{
			QualifyingMatchControl match = Build(GameDifficultyType.VeryHard);
			try
			{
				Engine.Step(0.02f);
				GameObject cpu = match.GetWheelchair(2);
				SlalomSteeringBehavioursComponent steering = cpu.GetComponent<SlalomSteeringBehavioursComponent>();

				// On the zig-zag's start waypoint: the nearest waypoints ahead and behind, facing on and turned round.
				Vector3 at = match.GetObstacle(2, 1).StartObstacleWaypoint.transform.position;
				cpu.transform.position = at;
				foreach (float heading in new[] { 0f, 180f })
				{
					cpu.transform.rotation = Quaternion.Euler(0f, heading, 0f);
					// At 180 degrees, ahead means lower z, so the sign flips.
					float ahead = heading == 0f ? 1f : -1f;
					Assert.True((AIWorld.Instance.NearestForwardWaypoint(cpu).transform.position.z - at.z) * ahead > 0f, "ahead, heading " + heading);
					Assert.True((AIWorld.Instance.NearestBackwardWaypoint(cpu).transform.position.z - at.z) * ahead < 0f, "behind, heading " + heading);
				}

				// The circled cylinder ahead on the right, then behind on the right: both push the wheelchair left.
				Vector3 cylinder = ((CircledCylinderAtan)match.GetObstacle(2, 2)).CylinderPosition.position;
				cpu.transform.rotation = Quaternion.identity;
				// The wheelchair sits 0.4 to the left of the cylinder and 0.6 short of it, facing
				// +z, so the cylinder is ahead on the right. It is then moved 0.6 past the
				// cylinder, which leaves the cylinder behind on the right.
				cpu.transform.position = cylinder + new Vector3(-0.4f, 0f, -0.6f);
				Vector3 force = steering.ForwardObstacleAvoidance();
				Assert.True(force.x < -0.5f && force.z < 0f, force.ToString());
				cpu.transform.position = cylinder + new Vector3(-0.4f, 0f, 0.6f);
				force = steering.BackwardObstacleAvoidance();
				Assert.True(force.x < -0.5f, force.ToString());
			}
			finally { Leave(); }
		}
	}

	// The qualifying scene, built and woken as Unity loads it, for a match against the CPU at DIFFICULTY
	// (or in STATE), with SETUP done on the match control before it wakes.
	internal static QualifyingMatchControl Build(GameDifficultyType difficulty, GameManager.GameStates state = GameManager.GameStates.SinglePlayerQualifyingMatch, Action<QualifyingMatchControl> setup = null)
	{
		// Logging is silenced while the scene builds, and Leave sends it to the console again.
		UnityEngine.Debug.Output = null;
		GameManager.Instance.Difficulty = difficulty;
		GameManager.Instance.DifficultyStruct = new GameDifficulty(difficulty);
		GameManager.Instance.ChangeState(state);
		// SETUP runs right after the scene is built and before LoadScene returns.
		Engine.SceneLoader = name => { Scenes.Build(name); if (setup != null) setup(UnityEngine.Object.FindObjectOfType<QualifyingMatchControl>()); };
		Engine.LoadScene("QualifyingMatch", false);
		return UnityEngine.Object.FindObjectOfType<QualifyingMatchControl>();
	}

	// Back to the menus' state (which lets the AI world go) and an empty scene.
	internal static void Leave()
	{
		GameManager.Instance.ChangeState(GameManager.GameStates.MainMenu);
		// An empty loader means that loading Empty builds nothing.
		Engine.SceneLoader = name => { };
		Engine.LoadScene("Empty", false);
		UnityEngine.Debug.Output = Console.Out;
	}

	static List<Waypoint> Waypoints(SlalomPath path)
	{
		// The path is walked on a clone so that the given path's current waypoint does not move.
		SlalomPath walk = (SlalomPath)path.Clone();
		// The current waypoint is listed first, then each next one until the path is finished.
		List<Waypoint> waypoints = new List<Waypoint> { walk.CurrentWaypoint() };
		while (!walk.Finished())
		{
			walk.SetNextWaypoint();
			waypoints.Add(walk.CurrentWaypoint());
		}
		return waypoints;
	}

	static float Length(List<Waypoint> path)
	{
		float length = 0f;
		// This sums the straight segments between consecutive waypoints, so a path of one waypoint
		// or none gives 0.
		for (int i = 1; i < path.Count; i++) length += (path[i].transform.position - path[i - 1].transform.position).magnitude;
		return length;
	}
}
