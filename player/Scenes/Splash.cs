// The Splash scene: the splash window, and what stays for the whole game (the audio manager with its
// music and an effect per EffectTypes, the phrase packages' loader, the closed-caption window).
using System;
using UnityEngine;

public static partial class Scenes
{
	static void BuildSplash()
	{
		GameObject splash = Obj("Splash");
		BitWindow window = Window(splash, "SplashWindow", true);
		window.Text = "Slalom";
		SplashScreen screen = Add<SplashScreen>(window.gameObject);
		screen.ParentSceneNode = splash;

		GameObject game = Obj("Game");
		UnityEngine.Object.DontDestroyOnLoad(game);

		LocalizationPackageLoader loader = Add<LocalizationPackageLoader>(Obj("Localization", game));
		Set(loader, "localizationPackages", new[] { "Game" });
		Set(loader, "usedInTheWholeGame", true);

		AudioManager audio = Add<AudioManager>(Obj("AudioManager", game));
		audio.IndexEffectsByType = true;
		audio.UseClosedCaptions = true;
		audio.GenerateAudioListFromMusics = true;
		audio.Musics = new[]
		{
			new AudioTrack { Name = "Main_Menu", Clip = Clip("Main_Menu", 120f), Loop = true },
			new AudioTrack { Name = "Tutorials", Clip = Clip("Tutorials", 120f), Loop = true },
			new AudioTrack { Name = "Match", Clip = Clip("Match", 120f) },
		};
		EffectTypes[] types = (EffectTypes[])Enum.GetValues(typeof(EffectTypes));
		audio.FXs = Array.ConvertAll(types, t => new AudioFx
		{
			Name = t.ToString(), Type = t, UnityClip = Clip(t.ToString()),
			CCMessage = new ClosedCaptionMessage { IsValid = true, RequiresLocalization = true, Message = "CC_" + t.ToString().ToUpperInvariant() }
		});

		BitWindow captions = Window(game, "ClosedCaptions");
		ClosedCaptionSystem cc = Add<ClosedCaptionSystem>(captions.gameObject);
		cc.CCLines = new[] { Child<BitLabel>(captions.gameObject, "lbLine1"), Child<BitLabel>(captions.gameObject, "lbLine2"), Child<BitLabel>(captions.gameObject, "lbLine3") };
	}

	static void BuildLoadingScreen()
	{
		GameObject root = Obj("LoadingScreen");
		BitWindow window = Window(root, "LoadingWindow", true);
		Child<BitLabel>(window.gameObject, "lbLoading");
		LoadingScreen screen = Add<LoadingScreen>(window.gameObject);
		screen.window = window;
		screen.ParentSceneNode = root;
	}
}
