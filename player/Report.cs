// The `state` command: the game state, the loaded scenes and what the match reports.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Report
{
	// What the loaded match reports; each match scene's builder sets it.
	public static Action Match;

	public static void Print()
	{
		GameManager gm = GameManager.Instance;
		Console.WriteLine("state: " + gm.CurrentState + (gm.IsGamePaused ? " (paused)" : ""));
		Console.WriteLine("scenes: " + string.Join(", ", Engine.GameObjects.Where(g => g.transform.parent == null).Select(g => g.name)));
		Console.WriteLine("profile: " + gm.ConfigurationFile + ", language " + gm.CurrentLanguage);
		Console.WriteLine("audio manager playing: " + string.Join(", ", Engine.GameObjects.Where(g => g.name == "AudioManager")
			.SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name)));
		foreach (BrightnessContrastEffect e in Engine.GameObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BrightnessContrastEffect>())
			.Where(e => e != null && e.GetComponent<Camera>().enabled))
			Console.WriteLine("camera " + e.name + ": brightness " + e.Brightness.ToString("0.##", CultureInfo.InvariantCulture) + ", contrast " + e.Contrast.ToString("0.##", CultureInfo.InvariantCulture));
		if (Match != null) Match();
	}
}
