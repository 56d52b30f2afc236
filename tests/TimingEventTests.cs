// The timing event (VariableCourseMatch) driven from the menus through the player: the jobs first
// (JOBS.md 7-9 and 13-15 in this match), then the obstacle rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TimingEventTests
{
	/// <summary>
	/// Eight seconds let the splash give way to the profile selection before the guest is chosen.
	/// </summary>
	const string Guest = "wait 8\nclick MainMenu/ProfileSelection/btGuest\n";
	const string ToTimingEvent = "click MainMenu/MainMenu/btPlay\nclick MainMenu/Play/btTimingEvent\n";
	/// <summary>
	/// Seven seconds cover the loading screen, so the driving commands that follow reach the match.
	/// </summary>
	const string FixedCourse = Guest + ToTimingEvent + "click MainMenu/TimingEvent/btFixedCourse\nwait 7\n";

	/// <summary>
	/// Each call plays in a run of its own, disposed once the output is returned.
	/// </summary>
	static string Play(string commands)
	{
		using (PlayerRun run = new PlayerRun()) return run.Play(commands);
	}

	/// <summary>
	/// Files are read beside the test assembly, so the course files must be copied to the output
	/// directory.
	/// </summary>
	static string File(string name) { return System.IO.File.ReadAllText(Path.Combine(AppContext.BaseDirectory, name)); }

	// The fixed course's commands up to the comment that starts with MARKER (the wheelchair stands before it).
	static string CourseUpTo(string marker)
	{
		string course = File("fixed-course.txt");
		// IndexOf gives -1 for a marker not in the file, and Substring then throws, so a renamed
		// marker fails the test here.
		return course.Substring(0, course.IndexOf("# " + marker));
	}

	[Fact]
	public void FixedCourseFinishesAndTheHighScoresShowBestFirst()
	{
		// One run for both players, so the second high score is saved beside the first.
		using (PlayerRun run = new PlayerRun())
		{
			// Three seconds after the finish the match is back at the start.
			string fixedRun = run.Play(File("fixed-course.txt") + "wait 3.5\nstate\n");
			Assert.Contains("match: Finished, course 01:59", fixedRun);
			Assert.Contains("ReverseGate (Completed), Finish (Completed)", fixedRun);
			Assert.Contains("lbName1: Guest\n  lbScore1: 01:59", fixedRun);
			Assert.True(System.IO.File.Exists(Path.Combine(run.DataDir, "highscores", "highscores.data")));
			// The last state is the one printed after the 3.5 s wait.
			Assert.Contains("match: Starting", fixedRun.Substring(fixedRun.LastIndexOf("state:")));

			// A new player: a D2 profile gets the D2 ramp, is faster, and goes first in the saved list.
			string d2Run = run.Play(File("d2-course.txt"));
			Assert.Contains("Square180C (Completed), RampD2 (Completed), ReverseGate (Completed)", d2Run);
			Assert.Contains("wheelchair: ManHand (ManualWheelchair)", d2Run);
			Assert.Contains("lbName1: Ana\n  lbScore1: 01:46\n  lbName2: Guest\n  lbScore2: 01:59", d2Run);
		}
	}

	[Fact]
	public void DisqualificationShowsItsReasonAndTheMatchRestarts()
	{
		// After the first 180 square the wheelchair keeps backing into the circled cylinder; three seconds
		// later the match is back at the start.
		string output = Play(CourseUpTo("circled cylinder").Replace("axis Vertical -1\nwait 5.5\naxis Vertical 0\nwait 1\naxis Horizontal 1\nwait 2\naxis Horizontal 0\n", "axis Vertical -1\nwait 13.5\n")
			+ "screen\nstate\naxis Vertical 0\nwait 3.5\nstate\nscreen\n");
		// Replace does nothing when its text is not found, so the course file's steps after the
		// square must match it exactly for the wheelchair to back into the cylinder.
		Assert.Contains("[VariableCourseMatch/DisqualifyWindow] \n  lbTitle: DISQUALIFIED\n  lbText: You did not move in the direction of travel between obstacles.", output);
		Assert.Contains("match: Disqualified", output);
		// The state printed 3.5 s after the axis is let go.
		string after = output.Substring(output.LastIndexOf("state:"));
		Assert.Contains("match: Starting, course 00:00", after);
		Assert.Contains("Info text lbl: Throttle when ready", after);
	}

	[Fact]
	public void PauseResumesRestartsAndGoesBackToTheMainMenu()
	{
		string output = Play(FixedCourse + "axis Vertical 1\nwait 5\nbutton Pause\nscreen\nstate\nwait 2\nstate\n"
			+ "click VariableCourseMatch/PauseWindow/btResume\nwait 1\nstate\nbutton Pause\nclick VariableCourseMatch/PauseWindow/btRestart\nstate\n"
			+ "button Pause\nclick VariableCourseMatch/PauseWindow/btExit\nwait 5\nstate\nscreen\n");
		// Element 0 is the output before the first state, so states[1] to states[5] follow the
		// five state commands in order.
		string[] states = output.Split(new[] { "state: " }, StringSplitOptions.None);
		Assert.Contains("[VariableCourseMatch/PauseWindow] \n  btResume: Play\n  btRestart: Replay\n  btExit: Exit", output);
		Assert.StartsWith("SinglePlayerTimingEvent (paused)\n", states[1]);
		Assert.Contains("course 00:01", states[1]);
		// Two paused seconds leave the course time at 00:01; one second after Resume it reads
		// 00:02.
		Assert.Contains("match: RunningInsideObstacle, course 00:01", states[2]);
		Assert.Contains("match: RunningOutsideObstacle, course 00:02", states[3]);
		Assert.Contains("match: Starting, course 00:00", states[4]);
		Assert.StartsWith("MainMenu\n", states[5]);
		Assert.Contains("[MainMenu/MainMenu]", states[5]);
	}

	[Fact]
	public void VariableCourseSwapsObstaclesOnTheirPlaces()
	{
		// Course 24 swaps the circled cylinder with the reverse gate and the second 180 with the 360; driven
		// forward through the gate, the wheelchair is warned and disqualified at the next obstacle.
		string output = Play(CourseUpTo("circled cylinder").Replace("click MainMenu/TimingEvent/btFixedCourse\n",
			"click MainMenu/TimingEvent/btVariableCourse\nselect MainMenu/VariableCourse/groupVariableCourse/lsVariableCourse 24\nscreen\nclick MainMenu/VariableCourse/btAccept\n")
			+ "axis Vertical 1\nwait 4.5\nscreen\nwait 4\nstate\n");
		Assert.Contains("ptCourseMap:  (Course24)", output);
		// ReverseGate now follows Square180A and CircledCylinder stands just before Finish.
		Assert.Contains("Square180A (Completed), *ReverseGate (WrongExecution), Square360 (Inside), EightFigure, Square180B, Square180C, Ramp, CircledCylinder, Finish", output);
		Assert.Contains("Bottom Subinfo text lbl: The front wheels went through before the rear wheels.", output);
		Assert.Contains("match: Disqualified", output);
	}

	[Fact]
	public void StartLineFalseStartThenTwoFalseStartsDisqualify()
	{
		// Turned 45 degrees, the wheelchair crosses the line outside the cylinders (touching one: 3 s).
		const string crooked = "axis Horizontal 1\nwait 3.5\naxis Horizontal 0\naxis Vertical 1\nwait 2\nstate\nscreen\naxis Vertical 0\n";
		// The same crooked start, three seconds after the first, is the second false start.
		string output = Play(FixedCourse + crooked + "wait 3\nstate\n" + crooked);
		Assert.Contains("match: FalseStart", output);
		Assert.Contains("Info text lbl: False start: You must go between the cylinders.", output);
		// The trailing newline keeps a longer number from matching.
		Assert.Contains("Penalization Time Plus: + 3\n", output);
		Assert.Contains("White Flag img:  (WhiteFlag)", output);
		Assert.Contains("lbText: Disqualified for two false starts: You must go between the cylinders.", output);
	}

	[Fact]
	public void ACylinderTouchedCosts3AndTouchedAgainOutOfPlace5()
	{
		// Into the circled cylinder: white flag, the cylinder is pushed out of its place; back off and into it again: red flag.
		string output = Play(CourseUpTo("circled cylinder") + "axis Vertical 1\nwait 4.1\naxis Vertical 0\nwait 0.5\naxis Horizontal 1\nwait 1\naxis Horizontal 0\n"
			+ "axis Vertical 1\nwait 1\nscreen\naxis Vertical -1\nwait 2.5\naxis Vertical 1\nwait 1.5\nstate\nscreen\n");
		Assert.Contains("Penalization Time Plus: + 3\n", output);
		Assert.Contains("White Flag img:  (WhiteFlag)", output);
		// 3 s for the first touch and 5 s for the second: 8 s.
		Assert.Contains("penalties 8 s", output);
		Assert.Contains("Penalization Time Plus: + 5\n", output);
		Assert.Contains("Red Flag img:  (RedFlag)", output);
	}

	[Fact]
	public void SquareLeftBeforeTheTurnCostsPenaltiesUntilRetried()
	{
		// Straight through the first 180 square: each wheel over the exit side costs 3 s, the reason shows;
		// backing out behind the square hides it, and the square done right is completed.
		string output = Play(FixedCourse + "axis Vertical 1\nwait 12\naxis Vertical 0\nwait 1\nscreen\naxis Vertical -1\nwait 6.6\naxis Vertical 0\nwait 1\nscreen\n"
			+ "axis Vertical 1\nwait 1.78\naxis Vertical 0\nwait 1\naxis Horizontal 1\nwait 2\naxis Horizontal 0\naxis Vertical -1\nwait 5.5\naxis Vertical 0\nwait 1\naxis Horizontal 1\nwait 2\naxis Horizontal 0\nstate\n");
		// Four wheels over the exit side at 3 s each.
		Assert.Contains("Penalization Time Plus: + 12", output);
		Assert.Contains("Bottom Subinfo text lbl: You left the square without turning.", output);
		// From the screen taken after backing out, through the final state.
		string retried = output.Substring(output.LastIndexOf("[VariableCourseMatch/InfoWindow]"));
		Assert.DoesNotContain("Bottom Subinfo", retried);
		Assert.Contains("Square180A (Completed), *CircledCylinder", retried);
	}

	[Fact]
	public void ObstaclesDoneWrongGiveTheirReasons()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Straight past the circled cylinder: warned, then disqualified entering the next square.
			string circled = run.Play(CourseUpTo("circled cylinder") + "axis Vertical 1\nwait 9\nscreen\n");
			Assert.Contains("lbText: You left the obstacle without completing it.", circled);
			// Across the eight's middle before going round the near cylinder.
			string eight = run.Play(CourseUpTo("eight figure") + "axis Vertical 1\nwait 6.3\naxis Horizontal 1\nwait 1\nstate\n");
			Assert.Contains("*EightFigure (WrongExecution)", eight);
			Assert.Contains("last disqualify reason: You crossed the third line out of order.", eight);
			// Off the side of the ramp.
			string ramp = run.Play(CourseUpTo("ramp") + "axis Vertical 1\nwait 2.9\naxis Horizontal 1\nwait 1\nscreen\n");
			Assert.Contains("lbText: You fell off the platform.", ramp);
		}
	}

	[Fact]
	public void TheD2RampDoneKeepsItsPhysicsAndBoxesQuietAndStartsAfreshOnReplay()
	{
		// Off the done D2 ramp and at once back onto it at a slant, a wheel into a drop box: no penalty, and
		// the physics stay on while the wheelchair stands on it. After a replay the ramp starts from its start.
		string course = File("d2-course.txt");
		string toRamp = course.Substring(0, course.IndexOf("# ramp"));
		// After Restart the course is driven again from its first drive command, with no menu
		// steps.
		string output = Play(toRamp + "axis Vertical 1\nwait 7.2\naxis Vertical 0\nwait 0.5\naxis Horizontal -1\nwait 0.17\naxis Horizontal 0\naxis Vertical -1\nwait 2.5\naxis Vertical 0\nwait 4\nstate\n"
			+ "button Pause\nclick VariableCourseMatch/PauseWindow/btRestart\n" + toRamp.Substring(toRamp.IndexOf("axis Vertical 1")) + "axis Vertical 1\nwait 3\nstate\n");
		// states[0] holds everything before the first state, the drive back onto the ramp
		// included, so the physics check below covers that drive.
		string[] states = output.Split(new[] { "state: " }, StringSplitOptions.None);
		Assert.Contains("RampD2 (Completed)", states[1]);
		Assert.Contains("penalties 0 s", states[1]);
		Assert.DoesNotContain("Physics disabled", states[0]);
		Assert.Contains("*RampD2 (DoingObstacle)", states[2]);
	}

	[Fact]
	public void ALineTellsOfAWheelchairOnceAndTheWheelchairBacksUnderPhysics()
	{
		using (new PlayerRun().InProcess())
		{
			// Output is set back to Console.Out in finally, whatever the test throws.
			UnityEngine.Debug.Output = null;
			try
			{
				// A line that looks at all its hits: nothing on it, then a wheelchair backing along it under
				// physics (as on a ramp), each of whose parts on it it tells of once.
				TriggerLine line = Scenes.Line(new GameObject("Lines"), "Line", new Vector3(-2f, 0f, 0f), new Vector3(2f, 0f, 0f));
				line.RaycastAll = true;
				List<string> told = new List<string>();
				line.OnCollide += (sender, collided) => told.Add(collided.name);
				Collider[] hits;
				// With nothing on the line, the check finds no hit.
				Assert.False(line.CheckAllNow(out hits));
				Wheelchair chair = Scenes.WheelchairBody<Wheelchair>("Chair", null, new Vector3(-1f, 0f, 0f), Quaternion.Euler(0f, 90f, 0f));
				Engine.Step(0.02f);
				chair.rigidbody.isKinematic = false;
				for (int i = 0; i < 10; i++)
				{
					chair.MoveBack(1f, 0.02f);
					Engine.Step(0.02f);
				}
				// Ten steps across the line, yet each part is told of once.
				Assert.Equal(new[] { "Body", "RearLeftWheel", "RearRightWheel" }, told);
				// Facing +x at 90 degrees, ten backing steps of 0.02 s at 1 move it from -1 by 10
				// × 0.02 × 1 = 0.2, to -1.2.
				Assert.Equal(-1.2f, chair.transform.position.x, 2);
			}
			finally
			{
				Engine.SceneLoader = name => { };
				Engine.LoadScene("Empty", false);
				UnityEngine.Debug.Output = Console.Out;
			}
		}
	}

	[Fact]
	public void TimeUpAndTheWrongObstacleDisqualify()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Game speed 3: the two minutes of the first obstacle run out in 40 s.
			string slow = run.Play(Guest + "click MainMenu/MainMenu/btOptions\nclick MainMenu/Options/btGenerals\nset MainMenu/GeneralOptions/groupGameSeed/sliderGameSpeed 3\n"
				+ "click MainMenu/GeneralOptions/btAccept\nclick MainMenu/GeneralOptions/btCancel\nclick MainMenu/Options/btBack\n" + ToTimingEvent
				+ "click MainMenu/TimingEvent/btFixedCourse\nwait 7\naxis Vertical 1\nwait 4.5\naxis Vertical 0\nwait 41\nscreen\n");
			Assert.Contains("lbText: Time is up.", slow);
			// Round the first square on the right and into the circled cylinder.
			string wrong = Play(FixedCourse + "axis Vertical 1\nwait 5.9\naxis Horizontal 1\nwait 1\naxis Horizontal 0\nwait 2\naxis Horizontal -1\nwait 1\n"
				+ "axis Horizontal 0\nwait 8.4\naxis Horizontal -1\nwait 1\naxis Horizontal 0\nwait 2\naxis Horizontal 1\nwait 1\naxis Horizontal 0\nwait 1\nscreen\n");
			// The static Play gives this a run of its own, not the one set to game speed 3.
			Assert.Contains("lbText: You started the wrong obstacle.", wrong);
		}
	}

	[Fact]
	public void MouseOneButtonAndBackwardsPlayDrive()
	{
		string mouse = Play(Guest + "click MainMenu/MainMenu/btOptions\nclick MainMenu/Options/btControls\ntoggle MainMenu/Controls/groupControls/tgMouse\n"
			+ "click MainMenu/Controls/btAccept\nclick MainMenu/Controls/btCancel\nclick MainMenu/Options/btBack\n" + ToTimingEvent
			+ "click MainMenu/TimingEvent/btFixedCourse\nmouse 512 384\nwait 7\nstate\nmouse 512 768\nwait 4\nmouse 1024 768\nwait 1\nmouse 512 384\nwait 1\nstate\n");
		Assert.Contains("input: MouseInputReader (x 0.00, y 0.00)", mouse);
		Assert.Contains("*Start (FinishingObstacle)", mouse);
		Assert.Contains("heading 90, speed 0.00", mouse);

		// One button: a press starts the countdown; after "go" a press shows the turning arrow, the next
		// drives the way it points (straight ahead at first; about 30 degrees right once it has turned).
		const string press = "button One Button Control Player 1\n";
		string oneButton = Play(Guest + "click MainMenu/MainMenu/btOptions\nclick MainMenu/Options/btControls\ntoggle MainMenu/Controls/groupControls/tgOneButton\n"
			+ "click MainMenu/Controls/btAccept\nclick MainMenu/Controls/btCancel\nclick MainMenu/Options/btBack\n" + ToTimingEvent
			+ "click MainMenu/TimingEvent/btFixedCourse\nwait 7\n" + press + "wait 3.5\n" + press + press + "wait 2\nstate\n" + press + "wait 2.5\nstate\n" + press + "wait 1\nstate\n");
		// Straight ahead before the arrow has turned.
		Assert.Contains("input: OneButtonInputReader (x 0.00, y 1.00)", oneButton);
		Assert.Contains("one-button arrow at 30 degrees", oneButton);
		// x is the sine and y the cosine of the heading: 0.51 and 0.86 fit a little past 30
		// degrees (0.50 and 0.87).
		Assert.Contains("input: OneButtonInputReader (x 0.51, y 0.86)", oneButton);

		string backwards = Play("wait 8\nclick MainMenu/ProfileSelection/btNewProfile\nset MainMenu/Wheelchair/groupName/txtName Bea\n"
			+ "toggle MainMenu/Wheelchair/tgPlayBackwards\nclick MainMenu/Wheelchair/btAccept\n" + ToTimingEvent
			+ "click MainMenu/TimingEvent/btFixedCourse\nwait 7\nstate\naxis Vertical -1\nwait 8\nstate\n");
		Assert.Contains("at x 0.00 z -1.50, heading 180", backwards);
		Assert.Contains("*Start (FinishingObstacle)", backwards.Substring(backwards.LastIndexOf("state:")));
	}

	[Fact]
	public void HintLinesCaptionsAndSoundsFollowTheProfile()
	{
		using (PlayerRun run = new PlayerRun())
		{
			const string course = ToTimingEvent + "click MainMenu/TimingEvent/btFixedCourse\nwait 4\nscreen\nwait 3\n";
			// The motor speeds up again after a stop, then Pause > Replay and the same again.
			const string speedUp = "axis Vertical 1\nwait 5\naxis Vertical 0\nwait 0.5\naxis Vertical 1\nwait 0.5\n";
			string output = run.Play(Guest + "click MainMenu/MainMenu/btOptions\nclick MainMenu/Options/btAudio\ntoggle MainMenu/Audio/tgClosedCaptions\nclick MainMenu/Audio/btAccept\n"
				+ "click MainMenu/Audio/btCancel\nclick MainMenu/Options/btAids\ntoggle MainMenu/Aids/tgShowHintLines\nclick MainMenu/Aids/btAccept\nclick MainMenu/Aids/btCancel\nclick MainMenu/Options/btBack\n"
				+ course + speedUp + "button Pause\nclick VariableCourseMatch/PauseWindow/btRestart\naxis Vertical 0\nwait 8\n" + speedUp + "screen\n");
			// Captions show in the run in which they were turned on, and again after a replay.
			string[] screens = output.Split("[VariableCourseMatch/ClosedCaptions]");
			// screens[0] is the output before the first caption window, [1] runs from the screen
			// at four seconds and [2] from the last screen, after the replay.
			Assert.Contains(": [Crowd murmurs]", screens[1]);
			Assert.Contains("lbLine1: [Motor speeds up]", screens[2]);

			// Same run: the guest keeps the captions and hint lines turned on above, without
			// setting them again.
			output = run.Play(Guest + course + "axis Vertical 1\nwait 7\nstate\nscreen\n");
			Assert.Contains("hint lines shown: Hint0", output);
			Assert.Contains("[VariableCourseMatch/ClosedCaptions] \n  lbLine1: [Crowd murmurs]", output);
			Assert.Contains(": [Applause]", output);
			Assert.Contains("ObstacleAudience1 Audience_3", output);
			Assert.Contains("EngineSound ElectricWheelchair_1", output);
			Assert.Contains("spectators: 3 (quality Good)", output);

			// A profile with captions off sees no caption window, though the guest has them on.
			output = run.Play("wait 8\nclick MainMenu/ProfileSelection/btNewProfile\nset MainMenu/Wheelchair/groupName/txtName Bob\nclick MainMenu/Wheelchair/btAccept\n" + course + "screen\n");
			Assert.Contains("[VariableCourseMatch/InfoWindow]", output);
			Assert.DoesNotContain("ClosedCaptions", output);
		}
	}

	// The course aids' pieces, in this process: a guide path hidden at once while it fades in stays hidden; a path of
	// guide lines lies at the height of the points it is built from; a plane takes the normal it is given.
	[Fact]
	public void GuideLinesAndPlanesKeepWhatTheyAreGiven()
	{
		using (new PlayerRun().InProcess())
		{
			GameObject root = new GameObject("Aids");
			try
			{
				StaticGuideLinesPath guides = Scenes.GuidePath(root, "Guides", Vector3.zero, Vector3.forward, 2f * Vector3.forward, 3f * Vector3.forward);
				guides.ShowPath(false);
				guides.Hide(true);
				for (int i = 0; i < 5; i++) Engine.Step(0.02f);
				Assert.DoesNotContain(root.GetComponentsInChildren<StaticGuideLine>(), line => line.Visible);

				GameObject prefab = new GameObject("Line");
				prefab.transform.parent = root.transform;
				prefab.AddComponent<MeshRenderer>();
				Material material = new Material((Shader)null);
				GuideLinesPath lines = new GuideLinesPath(new GuideLine.GuideLinesFactory { StraightLinePrefab = prefab, StraightLineMarkedMaterial = material, StraightLineUnmarkedMaterial = material });
				lines.Parent = root.transform;
				lines.ConstructPath(Quaternion.identity, Vector3.zero, new Vector3(0f, 0f, 10f));
				lines.ConstructPath(Quaternion.identity, new Vector3(0f, 1f, 0f), new Vector3(0f, 2f, 10f));
				Assert.NotEmpty(lines.Path);
				// Every line stands at 2, the end point's height, so none of the first path at
				// height 0 is left.
				Assert.All(lines.Path, line => Assert.Equal(2f, line.Position.y, 3));

				SlalomPlane plane = Scenes.Plane(root, "Plane", Vector3.zero, Vector3.right, 2f);
				plane.SetNormal(Vector3.back);
				Assert.Equal(-1f, plane.Evaluate(Vector3.right), 3);
			}
			finally { UnityEngine.Object.DestroyImmediate(root); }
		}
	}

	[Fact]
	public void FollowCameraGivesItsSnapBackAfterAChangeOfTarget()
	{
		using (new PlayerRun().InProcess())
		{
			GameObject first = new GameObject("First"), second = new GameObject("Second");
			first.transform.position = new Vector3(0f, 0f, 5f);
			second.transform.position = new Vector3(3f, 0f, 5f);
			GameObject go = new GameObject("Camera");
			go.AddComponent<Camera>();
			FollowCamera camera = go.AddComponent<FollowCamera>();
			camera.Target = first.transform;
			// Snapped while the look turns to the new target, then as it was.
			camera.ChangeTarget(second.transform, true, true);
			Assert.True(camera.SnapOrientation);
			// 500 steps of 0.02 s: ten seconds for the look to settle on the new target.
			for (int i = 0; i < 500; i++) Engine.Step(0.02f);
			Assert.False(camera.SnapOrientation);
			foreach (GameObject o in new[] { first, second, go }) UnityEngine.Object.Destroy(o);
			// Destroy takes effect at the end of a frame, so one more step lets it finish inside
			// this run.
			Engine.Step(0.02f);
		}
	}
}
