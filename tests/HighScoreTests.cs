using System.Linq;
using Xunit;

public class HighScoreTests
{
	[Fact]
	public void HighScoresStayBestFirstAndSurviveAReload()
	{
		using (new PlayerRun().InProcess())
		{
			HighScores scores = GameManager.Instance.HighScores;
			// Counted first, since the stored list need not start empty.
			int before = scores.GetGlobalHighScores().Length;
			scores.AddHighScore(new HighScore("Slow", 95.5f, Divisions.D1));
			scores.AddHighScore(new HighScore("Fast", 80f, Divisions.D2));
			scores.AddHighScore(new HighScore("Tie", 80f, Divisions.D3));

			// Times sort lowest first, and the tie at 80 keeps the earlier entry ahead. Other
			// entries may lie between, so only these three names are kept.
			string[] names = scores.GetGlobalHighScores().Select(s => s.Name).Where(n => n == "Slow" || n == "Fast" || n == "Tie").ToArray();
			Assert.Equal(new[] { "Fast", "Tie", "Slow" }, names);
			Assert.Equal("Tie", scores.LastAdded.Name);

			// A new StorageManager reads the file back, which shows that each add was written to
			// disk.
			HighScores reloaded = new StorageManager().LoadObject<HighScores>("highscores", "highscores");
			Assert.Equal(before + 3, reloaded.GetGlobalHighScores().Length);
			Assert.Equal(scores.GetGlobalHighScores().Select(s => s.Name + s.TimeString), reloaded.GetGlobalHighScores().Select(s => s.Name + s.TimeString));
		}
	}
}

public class LocalizationTests
{
	[Fact]
	public void APhraseComesFromTheProfileLanguageAndAMissingOneShowsItsId()
	{
		using (new PlayerRun().InProcess())
		{
			LocalizationPackageLoader loader = new UnityEngine.GameObject("Localization").AddComponent<LocalizationPackageLoader>();
			// Sets the private package list by reflection, so only the Game package is loaded.
			typeof(LocalizationPackageLoader).GetField("localizationPackages", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(loader, new[] { "Game" });
			GameManager.Instance.GameConfiguration.Language = UnityEngine.SystemLanguage.Spanish;
			loader.LoadLocalizatedTexts();
			Assert.Equal("Aceptar", GameManager.Instance.GetLocalizedText("ACCEPT"));
			Assert.Equal("(!LOC) NO_SUCH_PHRASE", GameManager.Instance.GetLocalizedText("NO_SUCH_PHRASE"));
			GameManager.Instance.GameConfiguration.Language = UnityEngine.SystemLanguage.English;
			loader.LoadLocalizatedTexts();
			Assert.Equal("Accept", GameManager.Instance.GetLocalizedText("ACCEPT"));
		}
	}
}
