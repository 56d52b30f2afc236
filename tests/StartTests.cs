/*
 * Scripts the player through text commands (waits, clicks, screen and state dumps) and checks the
 * printed output. One test checks the splash, then the profile selection with the menu music. The
 * other goes from the guest profile through the menus into a fixed-course timing event and checks
 * its loading label, state, scenes and music.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashShowsTheProfileSelection()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string before = run.Play("wait 1\nscreen\nstate\n");
			Assert.Contains("[Splash/SplashWindow]", before);
			Assert.Contains("state: Splash", before);

			string after = run.Play("wait 8\nscreen\nstate\n");
			Assert.DoesNotContain("SplashWindow", after);
			Assert.Contains("[MainMenu/ProfileSelection]", after);
			Assert.Contains("btGuest: Play as guest", after);
			Assert.Contains("state: MainMenuProfileSelection", after);
			Assert.Contains("audio manager playing: Main_Menu", after);
		}
	}

	[Fact]
	public void LoadingScreenMovesItsDotsAndLoadsTheSceneTheStateAsksFor()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// The two screen dumps 0.3 s apart each catch the loading label at a different dot
			// count.
			string output = run.Play("wait 8\nclick MainMenu/ProfileSelection/btGuest\nclick MainMenu/MainMenu/btPlay\nclick MainMenu/Play/btTimingEvent\n" +
				"click MainMenu/TimingEvent/btFixedCourse\nwait 0.3\nscreen\nwait 0.3\nscreen\nwait 5\nstate\n");
			Assert.Contains("lbLoading: Loading.\n", output);
			Assert.Contains("lbLoading: Loading...\n", output);
			Assert.Contains("state: SinglePlayerTimingEvent", output);
			Assert.Contains("scenes: Game, VariableCourseMatch", output);
			// The character class accepts either Match_1 or Match_2 as the playing track.
			Assert.Matches("audio manager playing: Match_[12]", output);
		}
	}
}
