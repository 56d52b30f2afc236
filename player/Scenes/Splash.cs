// The Splash scene: the splash window, and what stays for the whole game (the phrase packages' loader).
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
	}

	// The closed-caption window of a scene that plays effects once a profile is chosen: it shows, at its start,
	// when a player in the match has captions on.
	static void Captions(GameObject parent)
	{
		BitWindow captions = Window(parent, "ClosedCaptions");
		ClosedCaptionSystem cc = Add<ClosedCaptionSystem>(captions.gameObject);
		cc.CCLines = new[] { Child<BitLabel>(captions.gameObject, "lbLine1"), Child<BitLabel>(captions.gameObject, "lbLine2"), Child<BitLabel>(captions.gameObject, "lbLine3") };
	}

	// A scene's audio manager: its music and an effect per EffectTypes with its caption. Each scene has its
	// own, which tells GameManager of itself when it starts; a match plays the list made from its music.
	static AudioManager Audio(GameObject parent, params string[] musics)
	{
		AudioManager audio = Add<AudioManager>(Obj("AudioManager", parent));
		audio.IndexEffectsByType = true;
		audio.UseClosedCaptions = true;
		audio.GenerateAudioListFromMusics = true;
		audio.Musics = Array.ConvertAll(musics, m => new AudioTrack { Name = m, Clip = Clip(m, 120f), Loop = musics.Length == 1 });
		EffectTypes[] types = (EffectTypes[])Enum.GetValues(typeof(EffectTypes));
		audio.FXs = Array.ConvertAll(types, t => new AudioFx
		{
			Name = t.ToString(), Type = t, UnityClip = Clip(t.ToString()),
			CCMessage = new ClosedCaptionMessage { IsValid = true, RequiresLocalization = true, Message = "CC_" + t.ToString().ToUpperInvariant() }
		});
		return audio;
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
