using Xunit;

public class StartTests
{
	[Fact]
	public void SplashThenLoadingShowsTheProfileSelection()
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
		}
	}
}
