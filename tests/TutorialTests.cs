using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The tutorials (job 12): each from its menu button, their subtitles at their times, the time controls,
// a tutorial played to its end and back to the menu; then the subtitle files themselves.
public class TutorialTests
{
	const string Tutorials = "wait 8\nclick MainMenu/ProfileSelection/btGuest\nclick MainMenu/MainMenu/btPlay\nclick MainMenu/Play/btTutorials\n";
	/// <summary>
	/// Prefix of the tutorial's time control buttons; the button name is appended.
	/// </summary>
	const string Course = "VariableCourseMatchTutorial/TutorialInfo/Tutorial Time Control Group/";
	const string Info = "Info text group/Info text lbl: ";
	/// <summary>
	/// Five seconds let the menu come back after Exit.
	/// </summary>
	const string Exit = "button Pause\nclick VariableCourseMatchTutorial/PauseWindow/btExit\nwait 5\n";

	/// <summary>
	/// Only builds the path; the file need not exist.
	/// </summary>
	static string Subtitles(string name) { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Subtitles", name + ".xml"); }

	[Fact]
	public void EachTutorialOpensFromItsButtonWithItsFirstSubtitle()
	{
		var buttons = new[]
		{
			("Tutorials/btTimingEventTutorial", "0 TimingEvent", "Timing event: do the 10 obstacles in order."),
			("Tutorials/btQualifyingEventTutorial", "0 QualifyingEvent", "Qualifying event: race another wheelchair."),
			("ObstacleTutorials/btStart", "1 Start", "Start: wait for the signal."),
			("ObstacleTutorials/btZigZag", "1 ZigZag", "Zig-zag: weave between the cylinders."),
			("ObstacleTutorials/bt180Square", "2 Square180", "180° square: go in forwards."),
			("ObstacleTutorials/btCircledCylinder", "3 CircledCylinder", "Circled cylinder: go once around it."),
			("ObstacleTutorials/btEightFigure", "5 EightFigure", "Eight figure: draw an 8 round the cylinders."),
			("ObstacleTutorials/bt360Square", "6 Square360", "360° square: go in forwards."),
			("ObstacleTutorials/btPlatform", "8 Platform", "Platform: go up the ramp."),
			("ObstacleTutorials/btReverseGate", "9 ReverseGate", "Reverse gate: go through backwards."),
			("ObstacleTutorials/btFinish", "10 Finish", "Finish: cross the line."),
		};
		// Back from a tutorial, the menu it came from shows again (the tutorials menu for index 0).
		string commands = Tutorials + string.Concat(buttons.Select(b => (b.Item1.StartsWith("Obstacle") ? "click MainMenu/Tutorials/btObstacleTutorials\n" : "")
			+ "click MainMenu/" + b.Item1 + "\nwait 0.1\nstate\nscreen\nbutton Pause\nclick " + (b.Item2.EndsWith("QualifyingEvent") || b.Item2.EndsWith("ZigZag") ? "Qualifying" : "VariableCourse")
			+ "MatchTutorial/PauseWindow/btExit\nwait 5\n" + (b.Item1.StartsWith("Obstacle") ? "click MainMenu/ObstacleTutorials/btBack\n" : "")));
		// QualifyingEvent and ZigZag leave through the QualifyingMatchTutorial pause window, the
		// rest through VariableCourseMatchTutorial's; obstacle tutorials open from, and return to,
		// the obstacle menu.
		string output = new PlayerRun().Play(commands);

		// Skip(1) drops what comes before the first tutorial's state, leaving one piece per opened
		// tutorial, so a button that opened none makes the counts differ.
		string[] runs = output.Split("state: Tutorials").Skip(1).ToArray();
		Assert.Equal(buttons.Length, runs.Length);
		for (int i = 0; i < buttons.Length; i++)
		{
			Assert.Contains("tutorial: " + buttons[i].Item2 + ", Paused, speed 0, time 0.00", runs[i]);
			Assert.Contains(Info + buttons[i].Item3, runs[i]);
			Assert.Contains("Tutorial Time Control Group/Play Bt: Play", runs[i]);
		}
		Assert.DoesNotContain("error", output);
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void ATutorialPlaysToItsEndRewindsAndGoesBackToTheMenu()
	{
		string output = new PlayerRun().Play(Tutorials + "click MainMenu/Tutorials/btObstacleTutorials\nclick MainMenu/ObstacleTutorials/btCircledCylinder\nwait 0.1\n" +
			"click " + Course + "Play Bt\nclick " + Course + "Fwd Bt\nclick " + Course + "Fwd Bt\nwait 1\nstate\nscreen\nwait 2\nstate\nscreen\nwait 1\nscreen\n" +
			"click " + Course + "Rwd Bt\nwait 1.1\nstate\nscreen\nclick " + Course + "Fwd Bt\nclick " + Course + "Fwd Bt\nwait 1.5\n" +
			"click " + Course + "Play Bt\nwait 0.1\nstate\nscreen\n" + Exit + "screen\n");
		string[] parts = output.Split("state: ");
		// The course time keeps the tutorial's time: with Fwd, stood at the end, back with Rwd and 00:00 after Restart.
		Assert.Contains("tutorial: 3 CircledCylinder, Playing, speed 4, time 4.", parts[1]);
		Assert.Contains("Course Time: 00:04", parts[1]);
		// Two more seconds at speed 4 would reach 12; the time stands at 10 and the tutorial is
		// finished.
		Assert.Contains("tutorial: 3 CircledCylinder, Finished, speed 4, time 10.", parts[2]);
		Assert.Contains("wheelchair: 0.00, 28.00; guide lines: none", parts[2]);
		Assert.Contains("Play Bt: Restart", parts[2]);
		// Split gives one more piece than matches: both screens taken while finished read 00:10.
		Assert.Equal(2, parts[2].Split("Course Time: 00:10").Length - 1);
		// Rewound from the end at twice the speed: back into the last subtitle's time, which shows again.
		Assert.Contains("tutorial: 3 CircledCylinder, Playing, speed -2, time 7.", parts[3]);
		// 10 − 2 × 1.1 = 7.8, so the time reads 7 and the course time 00:07.
		Assert.Contains("Course Time: 00:07", parts[3]);
		Assert.Contains(Info + "Keep the same direction of turn.", parts[3]);
		Assert.Contains("tutorial: 3 CircledCylinder, Paused, speed 0, time 0.00", parts[4]);
		Assert.Contains("Course Time: 00:00", parts[4]);
		// The last piece also holds the screen after Exit, hence the menu.
		Assert.Contains("[MainMenu/ObstacleTutorials]", parts[4]);
	}

	[Fact]
	public void SubtitlesShowInOrderAtTheirStartForTheirShowingTimeAndAgainWhenRewound()
	{
		string output = new PlayerRun().Play(Tutorials + "click MainMenu/Tutorials/btTimingEventTutorial\nwait 2\nscreen\n" +
			"click " + Course + "Play Bt\nwait 3.9\nscreen\nwait 0.2\nscreen\nwait 1\nscreen\nstate\n" +
			"wait 3.9\nclick " + Course + "Rwd Bt\nwait 0.75\nscreen\nwait 1.6\nscreen\nwait 2\nscreen\nstate\n");
		// Skip(1) drops the output before the first tutorial screen, so screens[i] is the i-th
		// screen command.
		string[] screens = output.Split("[VariableCourseMatchTutorial/TutorialInfo]").Skip(1).ToArray();
		// Paused at the start: the first subtitle with the next line under it (it sorts after its main line).
		Assert.Contains(Info + "Timing event: do the 10 obstacles in order.", screens[0]);
		Assert.Contains("SubInfo text lbl: Press Play to start.", screens[0]);
		Assert.Contains("Play Bt: Play", screens[0]);
		// Its showing time is four seconds; the next one starts at five and highlights the course time.
		Assert.Contains("Press Play to start.", screens[1]);
		Assert.Contains("Play Bt: Pause", screens[1]);
		Assert.DoesNotContain("Info text", screens[2]);
		Assert.Contains(Info + "The course time runs from start to finish.", screens[3]);
		Assert.Contains("Group Time/Course time frame:", screens[3]);
		Assert.Contains("guide lines: 0", screens[3]);
		// Rewound at twice the speed from 9 s: the subtitle on screen stays while the time is inside its span (to 7.5 s),
		// is gone between the two spans (4.3 s) and gives way to the first one (0.3 s), which shows again.
		Assert.Contains(Info + "The course time runs from start to finish.", screens[4]);
		// 9 − 2 × 0.75 = 7.5 for the screen above; 7.5 − 2 × 1.6 = 4.3 here; 4.3 − 2 × 2 = 0.3
		// below.
		Assert.DoesNotContain("Info text", screens[5]);
		Assert.Contains(Info + "Timing event: do the 10 obstacles in order.", screens[6]);
		Assert.Contains("speed -2, time 0.3", screens[6]);
	}

	[Fact]
	public void SubtitlesAreLocalisedForTheProfileLanguage()
	{
		const string L = "MainMenu/Language/";
		string output = new PlayerRun().Play("wait 8\nclick MainMenu/ProfileSelection/btGuest\nclick MainMenu/MainMenu/btOptions\nclick MainMenu/Options/btLanguage\n" +
			"toggle " + L + "groupLanguage/tgSpanish\nclick " + L + "btAccept\nclick " + L + "btCancel\nclick MainMenu/Options/btBack\n" +
			"click MainMenu/MainMenu/btPlay\nclick MainMenu/Play/btTutorials\nclick MainMenu/Tutorials/btQualifyingEventTutorial\nwait 0.1\nscreen\n");
		Assert.Contains(Info + "Prueba clasificatoria: compite contra otra silla.", output);

		// Every subtitle that is a localisation id has its phrase in both packages.
		foreach (string language in new[] { "English", "Spanish" })
		{
			string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Localization", "Game." + language + ".json"));
			// A phrase without an ID makes GetProperty throw; repeated IDs count once.
			HashSet<string> ids = JsonDocument.Parse(json).RootElement.GetProperty("phrases").EnumerateArray().Select(p => p.GetProperty("ID").GetString()).ToHashSet();
			// Every message in every subtitle file must be marked for localisation and have its id
			// in both packages, or the assert fails.
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(Subtitles("Start")), "*.xml"))
				foreach (TimedMessage m in Utils.GetSubtitlesFromXml(file))
					Assert.True(m.RequiresLocalization && ids.Contains(m.Message), language + " lacks " + m.Message + " of " + Path.GetFileName(file));
		}
	}

	// The trajectories' own math, in this process: a turning patch ends in its end point's orientation whichever way
	// it rolls; a patch's and a path's matrix turn as their quaternion does; a looping path wraps a time past its end.
	[Fact]
	public void TrajectoriesTurnToTheirEndAndLoopPastIt()
	{
		using (new PlayerRun().InProcess())
		{
			GameObject root = new GameObject("Trajectories");
			try
			{
				Vector3 position;
				WheelchairPatch first = Patch(root, Vector3.zero, Quaternion.identity, new Vector3(5f, 0f, 5f), Quaternion.Euler(0f, 90f, 30f));
				WheelchairPatch second = Patch(root, new Vector3(5f, 0f, 5f), Quaternion.identity, new Vector3(10f, 0f, 0f), Quaternion.Euler(0f, 90f, -30f));
				// Two seconds is the patch's full time; the returned rotation, applied after the
				// start's orientation, must come within 1 degree of the end's, rolling +30 degrees
				// in the first patch and -30 in the second.
				foreach (WheelchairPatch patch in new[] { first, second })
					Assert.True(Quaternion.Angle(patch.Interpolate(2f, out position) * patch.InitialPoint.transform.rotation, patch.FinalPoint.transform.rotation) < 1f);

				TrajectoryPath path = root.AddComponent<TrajectoryPath>();
				WheelchairTrajectoryPath wheelchairPath = root.AddComponent<WheelchairTrajectoryPath>();
				// Both path kinds share the same two patch objects.
				path.Patches = wheelchairPath.Patches = new[] { first.gameObject, second.gameObject };
				path.BuildTrajectory();
				wheelchairPath.BuildTrajectory();
				AssertSameRotation(first.Interpolate(1f, out position), first.Interpolate(1f));
				AssertSameRotation(path.Interpolate(3f, out position), path.Interpolate(3f));
				AssertSameRotation(wheelchairPath.Interpolate(3f, out position), wheelchairPath.Interpolate(3f));

				path.RepeatLoop = true;
				Vector3 wrapped;
				path.Interpolate(6f, out wrapped);
				path.Interpolate(2f, out position);
				// Two patches of 2 s make 4 s, so with looping 6 s wraps to 2 s, the join at (5,
				// 0, 5).
				Assert.True(wrapped == position && position == new Vector3(5f, 0f, 5f), wrapped + " " + position);
			}
			finally { UnityEngine.Object.DestroyImmediate(root); }
		}
	}

	// A patch of two seconds from FROM to TO, each point with its orientation.
	static WheelchairPatch Patch(GameObject root, Vector3 from, Quaternion fromRotation, Vector3 to, Quaternion toRotation)
	{
		WheelchairPatch patch = new GameObject("Patch").AddComponent<WheelchairPatch>();
		patch.transform.parent = root.transform;
		patch.InitialPoint = new GameObject("From");
		patch.FinalPoint = new GameObject("To");
		patch.InitialPoint.transform.parent = patch.FinalPoint.transform.parent = patch.transform;
		patch.InitialPoint.transform.position = from;
		patch.InitialPoint.transform.rotation = fromRotation;
		patch.FinalPoint.transform.position = to;
		patch.FinalPoint.transform.rotation = toRotation;
		// totalTime is non-public; should it be renamed, GetField returns null and SetValue
		// throws.
		typeof(TrajectoryPatch).GetField("totalTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(patch, 2f);
		patch.ResetControlPoints();
		patch.Calculate();
		return patch;
	}

	// Each column of the matrix's rotation is the rotated axis.
	static void AssertSameRotation(Quaternion rotation, Matrix4x4 matrix)
	{
		// Columns are x, y, z in that order, and matrix[row, column] is compared with each rotated
		// axis's component.
		Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
		for (int column = 0; column < 3; column++)
			for (int row = 0; row < 3; row++)
				Assert.Equal((rotation * axes[column])[row], matrix[row, column], 3);
	}

	[Fact]
	public void AMissingAttributeLeavesItsDefault()
	{
		string file = Path.GetTempFileName();
		try
		{
			File.WriteAllText(file, "<Messages>\n<Message showingtime=\"2.5\" pausegame=\"true\">No start</Message>\n" +
				"<Message starttime=\"4\" usenextline=\"true\" guidelinesIndex=\"1\" showpenalizationinfo=\"true\" penalizationtime=\"3\">No showing time</Message>\n</Messages>\n");
			List<TimedMessage> messages = Utils.GetSubtitlesFromXml(file);
			Assert.Equal(2, messages.Count);
			// Without starttime the start is 0, and without requireslocalization it is false.
			Assert.Equal(("No start", 0f, 2.5f, true, false), (messages[0].Message, messages[0].StartTime, messages[0].ShowingTime, messages[0].PauseGame, messages[0].RequiresLocalization));
			// Without showingtime the showing time is 0.
			Assert.Equal(("No showing time", 4f, 0f, true, 1, 3f), (messages[1].Message, messages[1].StartTime, messages[1].ShowingTime, messages[1].UseNextLine, messages[1].GuideLinesIndex, messages[1].PenalizationTime));
			Assert.True(messages[1].ShowPenalizationInfo && !messages[1].PauseGame && !messages[1].ShowDisqualification);
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void SubtitlesSortByStartTimeWithEachNextLineAfterItsMainLine()
	{
		string file = Path.GetTempFileName();
		try
		{
			File.WriteAllText(file, "<Messages>\n<Message starttime=\"2\">Second</Message>\n<Message starttime=\"2\" usenextline=\"true\">Under it</Message>\n" +
				"<Message starttime=\"2\" usenextline=\"true\">Also under it</Message>\n<Message starttime=\"0\" usenextline=\"true\" requireslocalization=\"true\">TUT_A</Message>\n" +
				"<Message starttime=\"0\" requireslocalization=\"true\">TUT_B</Message>\n</Messages>\n");
			// As the tutorial sorts them: a localised next line goes under its main line whatever their ids.
			List<TimedMessage> messages = Utils.GetSubtitlesFromXml(file);
			TimedMessageComparer comparer = new TimedMessageComparer();
			messages.Sort(comparer);
			// Only the first three are checked: the two next lines at 2 compare equal, and
			// List.Sort is not stable, so their order may go either way.
			Assert.Equal(new[] { "TUT_B", "TUT_A", "Second" }, messages.Take(3).Select(m => m.Message));
			// Two next lines of the same time are as one another, whichever is asked first.
			Assert.Equal((0, 0), (comparer.Compare(messages[3], messages[4]), comparer.Compare(messages[4], messages[3])));
		}
		finally { File.Delete(file); }
	}
}
