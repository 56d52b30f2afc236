using System.IO;
using UnityEngine;
using Xunit;

// The MainMenu scene's jobs, driven through the player as a user would.
public class MenuTests
{
	const string Start = "wait 8\n";
	const string Guest = Start + "click MainMenu/ProfileSelection/btGuest\n";
	const string W = "MainMenu/Wheelchair/";

	[Fact]
	public void NewProfileIsSavedAndListedAfterARestart()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string made = run.Play(Start + "click MainMenu/ProfileSelection/btNewProfile\n" +
				"set " + W + "groupName/txtName Ana\ntoggle " + W + "groupSex/tgWoman\ntoggle " + W + "groupDivision/tgD3\n" +
				"screen\nclick " + W + "btAccept\nstate\n");
			// D3 switches the chair to a manual one, driven by foot.
			Assert.Contains("groupWheelchair/tgFootDriven: Foot driven [x]", made);
			Assert.Contains("profile: Ana", made);
			// The profile is written as XML to profiles/NAME.data, with the division stored by
			// enum name next to its type.
			Assert.Contains("<Value name=\"Division\" type=\"Divisions, Assembly-CSharp\">D3</Value>", File.ReadAllText(Path.Combine(run.DataDir, "profiles", "Ana.data")));

			// A second Play starts a new process on the same data folder, so what it shows came
			// from disk.
			string again = run.Play(Start + "screen\nclick MainMenu/ProfileSelection/btPlayProfile\nclick MainMenu/MainMenu/btOptions\nclick MainMenu/Options/btWheelChair\nscreen\n");
			Assert.Contains("lsProfiles:  {*Ana}", again);
			Assert.Contains("btPlayProfile: Play as Ana", again);
			Assert.Contains("groupSex/tgWoman: Woman [x]", again);
			Assert.Contains("groupDivision/tgD3: D3 [x]", again);
		}
	}

	[Fact]
	public void GuestPlaysWithoutAProfileListed()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string output = run.Play(Start + "screen\nclick MainMenu/ProfileSelection/btGuest\nscreen\nstate\n");
			// Each PlayerRun has a new data folder, so there are no profiles to list.
			Assert.Contains("lbNotFound: No profiles found", output);
			Assert.Contains("[MainMenu/MainMenu]", output);
			Assert.Contains("profile: Guest", output);
		}
	}

	[Fact]
	public void DeleteProfileRemovesItsFile()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Only the profile file carries over to the next Play, and the deletion runs in a
			// fresh process.
			run.Play(Start + "click MainMenu/ProfileSelection/btNewProfile\nset " + W + "groupName/txtName Bob\nclick " + W + "btAccept\n");
			string profile = Path.Combine(run.DataDir, "profiles", "Bob.data");
			Assert.True(File.Exists(profile));

			string output = run.Play(Start + "click MainMenu/ProfileSelection/btPlayProfile\nclick MainMenu/MainMenu/btOptions\n" +
				"click MainMenu/Options/btDeleteProfile\nscreen\nclick MainMenu/DeleteProfile/btAccept\n");
			Assert.Contains("Are you sure you want to delete the profile Bob?", output);
			Assert.False(File.Exists(profile));
		}
	}

	[Fact]
	public void MenusNavigateAndReturnAndExitQuitsAfterHalfASecond()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string output = run.Play(Guest + "click MainMenu/MainMenu/btPlay\nclick MainMenu/Play/btTimingEvent\nclick MainMenu/TimingEvent/btBack\nscreen\n" +
				"click MainMenu/Play/btBack\nclick MainMenu/MainMenu/btCredits\nscreen\nclick MainMenu/Credits/btBack\n" +
				"click MainMenu/MainMenu/btExit\nclick MainMenu/ExitGame/btAccept\nwait 0.3\nscreen\nwait 0.3\nscreen\n");
			// The player quits 0.5 s after the exit is accepted. The screen at 0.3 s prints and
			// the one at 0.6 s does not, so the split gives a leading piece plus three screens,
			// four in all.
			string[] screens = output.Split("[MainMenu/");
			Assert.StartsWith("Play]", screens[1]);
			Assert.StartsWith("Credits]", screens[2]);
			Assert.StartsWith("ExitGame]", screens[3]);
			Assert.Contains("quit: the game ended", screens[3]);
			Assert.Equal(4, screens.Length);
		}
	}

	[Fact]
	public void OptionsSaveIntoTheProfileAndResetAndCancelDoWhatTheySay()
	{
		using (PlayerRun run = new PlayerRun())
		{
			const string A = "MainMenu/Audio/", V = "MainMenu/Video/";
			string output = run.Play(Guest + "click MainMenu/MainMenu/btOptions\nclick MainMenu/Options/btAudio\n" +
				"set " + A + "groupMusicVolume/sliderMusicVolume 4\ntoggle " + A + "tgClosedCaptions\nclick " + A + "btAccept\n" +
				"click MainMenu/Options/btAudio\nset " + A + "groupMusicVolume/sliderMusicVolume 9\nclick " + A + "btCancel\n" +
				"click MainMenu/Options/btAudio\nscreen\nclick " + A + "btReset\nscreen\nclick " + A + "btCancel\nclick MainMenu/Options/btVideo\n" +
				"set " + V + "groupBrightness/sliderBrightness 0.3\nset " + V + "groupContrast/sliderContrast 1.4\nclick " + V + "btAccept\nclick " + V + "btCancel\n" +
				"click MainMenu/Options/btBack\nclick MainMenu/MainMenu/btPlay\nclick MainMenu/Play/btTimingEvent\nclick MainMenu/TimingEvent/btFixedCourse\nwait 7\nstate\n");
			// Accepting writes to Guest.data, even though the guest has no listed profile.
			string saved = File.ReadAllText(Path.Combine(run.DataDir, "profiles", "Guest.data"));
			// The slider counts tenths of the stored volume, so 4 is saved as 0.4. The later 9 was
			// cancelled, and reset followed by cancel left the file as it was.
			Assert.Contains("name=\"MusicVolume\" type=\"System.Single, System.Private.CoreLib\">0.4<", saved);
			Assert.Contains("name=\"ClosedCaptions\" type=\"System.Boolean, System.Private.CoreLib\">True<", saved);
			// The first Audio screen shows 4, the accepted value, and not the cancelled 9. The
			// second screen, after reset, shows 7.
			string[] screens = output.Split("[MainMenu/Audio]");
			Assert.Contains("sliderMusicVolume:  = 4", screens[1]);
			Assert.Contains("sliderMusicVolume:  = 7", screens[2]);
			// The match's camera plays with the profile's brightness and contrast.
			Assert.Contains("camera PlayerCamera: brightness 0.3, contrast 1.4", output);
		}
	}

	[Fact]
	public void LanguageSwitchTurnsTheMenusToSpanishAndBack()
	{
		using (PlayerRun run = new PlayerRun())
		{
			const string L = "MainMenu/Language/", A = "MainMenu/AllOptions/";
			string output = run.Play(Guest + "click MainMenu/MainMenu/btOptions\nclick MainMenu/Options/btLanguage\n" +
				"toggle " + L + "groupLanguage/tgSpanish\nclick " + L + "btAccept\nclick " + L + "btCancel\nscreen\n" +
				"click MainMenu/Options/btLanguage\ntoggle " + L + "groupLanguage/tgEnglish\nclick " + L + "btAccept\nclick " + L + "btCancel\nscreen\n" +
				"click MainMenu/Options/btAllOptions\ntoggle " + A + "groupLanguage/tgSpanish\ntoggle " + A + "groupControls/tgMouse\nclick " + A + "btCancel\nscreen\n" +
				"click MainMenu/Options/btControls\nscreen\n");
			// screens[0] holds everything before the first Options screen, and each later piece
			// follows one screen command.
			string[] screens = output.Split("[MainMenu/Options]");
			Assert.Contains("btBack: Volver", screens[1]);
			Assert.Contains("btBack: Back", screens[2]);
			// Cancel in the all-in-one options window takes back the language and input that its toggles chose.
			Assert.Contains("btBack: Back", screens[3]);
			Assert.Contains("groupControls/tgMouse: Mouse [ ]", screens[3]);
		}
	}

	[Fact]
	public void TestBehaviourRunsWhenAdded()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string output = run.Play("add CoroutineTest1\nwait 0.5\n");
			Assert.Contains("added CoroutineTest1", output);
			Assert.Contains("log: Start", output);
			Assert.Contains("log: 9", output);
			Assert.Contains("log: executing", output);

			// AnimationStateTest with two forward clips on one layer: forward plays both at their weights, backward only its own.
			run.InProcess();
			AnimationStateTest test = new GameObject("AnimationStateTest").AddComponent<AnimationStateTest>();
			test.AnimationsPsFwd = new[] { new AnimationParameters { Name = "Push", Weight = 0.7f }, new AnimationParameters { Name = "Lean", Weight = 0.3f } };
			test.AnimationsPsBwd = new[] { new AnimationParameters { Name = "Back", Weight = 1f } };
			Input.SetAxis("Vertical", 1f);
			Engine.Step(0.02f);
			// Each forward clip plays at the weight its parameters set.
			Assert.Equal((true, 0.7f, true, 0.3f, 0f), (test.animation.IsPlaying("Push"), test.animation["Push"].weight, test.animation.IsPlaying("Lean"), test.animation["Lean"].weight, test.animation["Back"].weight));
			Input.SetAxis("Vertical", -1f);
			// Reversing the axis drops the forward clips to nothing and gives the backward one its
			// full weight of 1.
			Engine.Step(0.02f);
			Input.SetAxis("Vertical", 0f);
			Assert.Equal((0f, 0f, 1f), (test.animation["Push"].weight, test.animation["Lean"].weight, test.animation["Back"].weight));
			Object.DestroyImmediate(test.gameObject);
		}
	}
}
