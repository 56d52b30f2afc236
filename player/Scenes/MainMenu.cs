// The MainMenu scene: every menu window under one root `MainMenu` (paths read MainMenu/<Window>/<control>),
// each window's GameObject carrying its menu script, the children the scripts look up, NavigationButtons
// on the buttons that only navigate, ToggleGroupSwitch where no script keeps a toggle group exclusive,
// the camera with the brightness/contrast effect for the video menu and the wheelchair preview objects.
// Every window starts hidden: ProfileSelectionMenu (state MainMenuProfileSelection), MainMenuScript
// (state MainMenu) and the tutorials menus show themselves in their Start.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Every menu window is created before any button is wired, because Nav needs each target's
	/// script and some buttons point at windows later in the list, such as Play's btTimingEvent to
	/// TimingEvent.
	/// </summary>
	static void BuildMainMenu()
	{
		GameObject root = Obj("MainMenu");
		Audio(root, "Main_Menu");

		// Each variable is the menu script; its gameObject is the window that the controls below
		// are added to.
		ProfileSelectionMenu profiles = Menu<ProfileSelectionMenu>(root, "ProfileSelection");
		MainMenuScript main = Menu<MainMenuScript>(root, "MainMenu");
		PlayMenu play = Menu<PlayMenu>(root, "Play");
		OptionsMenu options = Menu<OptionsMenu>(root, "Options");
		OptionsMenuScript allOptions = Menu<OptionsMenuScript>(root, "AllOptions");
		GeneralsOptionsMenu general = Menu<GeneralsOptionsMenu>(root, "GeneralOptions");
		ControlsMenu controls = Menu<ControlsMenu>(root, "Controls");
		VideoMenu video = Menu<VideoMenu>(root, "Video");
		AudioMenu audio = Menu<AudioMenu>(root, "Audio");
		LanguageMenu language = Menu<LanguageMenu>(root, "Language");
		AidsMenu aids = Menu<AidsMenu>(root, "Aids");
		DeleteProfileMenu delete = Menu<DeleteProfileMenu>(root, "DeleteProfile");
		CreditsMenu credits = Menu<CreditsMenu>(root, "Credits");
		ExitGameMenu exit = Menu<ExitGameMenu>(root, "ExitGame");
		WheelchairMenu wheelchair = Menu<WheelchairMenu>(root, "Wheelchair");
		TimingEventMenu timing = Menu<TimingEventMenu>(root, "TimingEvent");
		FixedCourseMenuScript fixedCourse = Menu<FixedCourseMenuScript>(root, "FixedCourse");
		VariableCourseMenuScript variableCourse = Menu<VariableCourseMenuScript>(root, "VariableCourse");
		QualifyingEventMenu qualifying = Menu<QualifyingEventMenu>(root, "QualifyingEvent");
		QualifyingEventCPUMenu qualifyingCpu = Menu<QualifyingEventCPUMenu>(root, "QualifyingEventCPU");
		QualifyingEventPlayerMenu qualifyingPlayer = Menu<QualifyingEventPlayerMenu>(root, "QualifyingEventPlayer");
		TutorialsMenu tutorials = Menu<TutorialsMenu>(root, "Tutorials");
		ObstacleTutorialsMenu obstacleTutorials = Menu<ObstacleTutorialsMenu>(root, "ObstacleTutorials");

		// Profile selection: the list and "play as" show only when there are saved profiles.
		GameObject w = profiles.gameObject;
		Labels(w, "lbTitle", "lbNotFound");
		Buttons(w, "btGuest", "btNewProfile");
		Child<BitButton>(w, "btPlayProfile").Visible = false;
		// Hidden controls are skipped by the screen command, so these two do not appear until
		// something shows them.
		Child<BitList>(w, "lsProfiles").Visible = false;

		w = main.gameObject;
		// Every button of the main menu window navigates; btChangeProfile leads back to profile
		// selection.
		Nav(w, "btPlay", play);
		Nav(w, "btOptions", options);
		Nav(w, "btCredits", credits);
		Nav(w, "btExit", exit);
		Nav(w, "btChangeProfile", profiles);

		w = play.gameObject;
		Labels(w, "lbTitle");
		Nav(w, "btTimingEvent", timing);
		Nav(w, "btQualifyingEvent", qualifying);
		Nav(w, "btTutorials", tutorials);
		Nav(w, "btBack", main);

		// Options: the scripts' buttons, plus two that no script names, so that the aids window and the
		// all-in-one options window can be reached (plain text: OptionsMenu does not localize them).
		w = options.gameObject;
		Labels(w, "lbTitle");
		Nav(w, "btWheelChair", wheelchair);
		Nav(w, "btGenerals", general);
		Nav(w, "btControls", controls);
		Nav(w, "btVideo", video);
		Nav(w, "btAudio", audio);
		Nav(w, "btLanguage", language);
		Nav(w, "btDeleteProfile", delete);
		Nav(w, "btAids", aids, "Aids");
		Nav(w, "btAllOptions", allOptions, "All options");
		Nav(w, "btBack", main);

		w = allOptions.gameObject;
		Buttons(w, "btAccept", "btReset", "btCancel");
		// Group returns the group's own object, so controls made on g sit one level deeper, as in
		// MainMenu/AllOptions/groupSliders/sliderGameSpeed, which "set" takes with a number.
		GameObject g = Group(w, "groupSliders");
		Labels(g, "lbControlSensibility", "lbGameSpeed", "lbGameSpeedValue", "lbControlXaxis", "lbControlXaxisValue", "lbControlYaxis", "lbControlYaxisValue");
		Sliders(g, "sliderGameSpeed", "sliderControlXaxis", "sliderControlYaxis");
		g = Group(w, "groupAids");
		Labels(g, "lbAids");
		// A BitToggle, so the set command takes true or false for it and clicks only when the
		// value differs.
		Toggles(g, "tgShowHintLines");
		g = Group(w, "groupLanguage");
		Labels(g, "lbLanguage");
		Toggles(g, "tgEnglish", "tgSpanish");
		g = Group(w, "groupControls");
		Labels(g, "lbControls");
		Toggles(g, "tgJoystick", "tgMouse");

		w = general.gameObject;
		Labels(w, "lbTitle");
		Buttons(w, "btAccept", "btCancel", "btReset");
		Toggles(w, "tgShowHintLines");
		g = Group(w, "groupGameSeed");
		Labels(g, "lbGameSpeed", "lbGameSpeedValue");
		Sliders(g, "sliderGameSpeed");
		g = Group(w, "groupWheelchair");
		Labels(g, "lbWheelchairSpeed", "lbWheelchairSpeedValue");
		Sliders(g, "sliderWheelchairSpeed");

		w = controls.gameObject;
		Labels(w, "lbTitle");
		Buttons(w, "btAccept", "btCancel", "btReset");
		g = Group(w, "groupControls");
		Labels(g, "lbControls", "lbOneButtonInterfaceSpeed", "lbOneButtonInterfaceSpeedValue");
		// Joystick, mouse and one-button are made exclusive here through ToggleGroupSwitch; the
		// toggles of AllOptions and the Language window get no such group.
		OneOf(Toggles(g, "tgJoystick", "tgMouse", "tgOneButton"));
		Sliders(g, "sliderOneButtonInterfaceSpeed");
		g = Group(w, "groupSensibility");
		Labels(g, "lbControlSensibility", "lbControlXaxis", "lbControlXaxisValue", "lbControlYaxis", "lbControlYaxisValue");
		Sliders(g, "sliderControlXaxis", "sliderControlYaxis");

		// Video: the sliders preview on the menu camera's brightness/contrast effect.
		w = video.gameObject;
		Labels(w, "lbTitle");
		Buttons(w, "btAccept", "btCancel", "btReset");
		g = Group(w, "groupBrightness");
		Labels(g, "lbBrightness", "lbBrightnessValue");
		Sliders(g, "sliderBrightness");
		g = Group(w, "groupContrast");
		Labels(g, "lbContrast", "lbContrastValue");
		Sliders(g, "sliderContrast");
		// The preview camera hangs off the root, not the Video window, so screen shows none of it;
		// state lists its brightness and contrast while its object is active and its camera
		// enabled.
		GameObject camera = Obj("PreviewCamera", root);
		Add<Camera>(camera);
		video.CameraTarget = Add<BrightnessContrastEffect>(camera);
		// The effect gets a shader that carries only a name.
		video.CameraTarget.MyShader = new Shader { name = "BrightnessContrast" };

		w = audio.gameObject;
		Labels(w, "lbTitle");
		Buttons(w, "btAccept", "btCancel", "btReset");
		Toggles(w, "tgClosedCaptions");
		g = Group(w, "groupFxVolume");
		Labels(g, "lbFxVolume", "lbFxVolumeValue");
		Sliders(g, "sliderFxVolume");
		g = Group(w, "groupMusicVolume");
		Labels(g, "lbMusicVolume", "lbMusicVolumeValue");
		Sliders(g, "sliderMusicVolume");

		w = language.gameObject;
		Labels(w, "lbTitle");
		Buttons(w, "btAccept", "btCancel");
		g = Group(w, "groupLanguage");
		Labels(g, "lbLanguage");
		Toggles(g, "tgEnglish", "tgSpanish");

		w = aids.gameObject;
		Labels(w, "lbTitle");
		Buttons(w, "btAccept", "btCancel");
		Toggles(w, "tgShowHintLines");

		w = delete.gameObject;
		Labels(w, "lbTitle", "lbMsg");
		Buttons(w, "btAccept");
		// In DeleteProfile only btCancel navigates, back to Options; btAccept is a plain button,
		// as in ExitGame below.
		Nav(w, "btCancel", options);

		w = credits.gameObject;
		Labels(Group(w, "groupCredits"), "lbDevelopedBy", "lbProjectBy", "lbCoding", "lbArt2D", "lbArt3DAndAnimation", "lbMusicMainTheme", "lbSound", "lbRulesSupervision", "lbEnglishTextLocalization");
		Nav(w, "btBack", main);

		w = exit.gameObject;
		Labels(w, "lbMsg");
		Buttons(w, "btAccept");
		Nav(w, "btCancel", main);

		// Wheelchair and character, with its preview: a camera and one competitor per sex and chair type
		// (index Sex * 2 + WheelchairType), all off until the window shows one.
		w = wheelchair.gameObject;
		Labels(w, "lbTitle");
		Buttons(w, "btAccept", "btCancel");
		Toggles(w, "tgPlayBackwards");
		g = Group(w, "groupName");
		Labels(g, "lbName", "lbGuest");
		// A BitTextField, which the set command types its value into.
		Child<BitTextField>(g, "txtName");
		OneOf(Toggles(Group(w, "groupSex"), "tgMan", "tgWoman"));
		g = Group(w, "groupDivision");
		Labels(g, "lbDivision");
		BitToggle[] divisions = Toggles(g, "tgD1", "tgD2", "tgD3", "tgD4", "tgD5");
		// Labels follow array order: index 0 reads D1, index 4 reads D5.
		for (int i = 0; i < divisions.Length; i++) divisions[i].Text = "D" + (i + 1);
		// Wired after the texts are set, each division toggle switching off the other four.
		OneOf(divisions);
		g = Group(w, "groupWheelchair");
		Labels(g, "lbWheelchairType");
		// Three separate pairs, each exclusive on its own: no pair's group holds a toggle of
		// another pair.
		OneOf(Toggles(g, "tgElectricWheelchair", "tgManualWheelchair"));
		OneOf(Toggles(g, "tgRearWheelDrive", "tgFrontWheelDrive"));
		OneOf(Toggles(g, "tgHandDriven", "tgFootDriven"));
		GameObject preview = Obj("WheelchairPreview", root);
		// This camera has no brightness/contrast effect, so state never lists it; it starts
		// disabled.
		wheelchair.PreviewCamera = Add<Camera>(Obj("PreviewCamera", preview));
		wheelchair.PreviewCamera.enabled = false;
		// An empty array, so the field is not left unassigned.
		wheelchair.WheelchairPreviewAnimations = new TrajectoryPathAnimation[0];
		// Name order fixes the Sex * 2 + WheelchairType index: a woman (1) on a manual chair (1)
		// gives 1 * 2 + 1 = 3, WomanManual.
		wheelchair.Competitors = System.Array.ConvertAll(new[] { "ManElectric", "ManManual", "WomanElectric", "WomanManual" }, n => Obj(n, preview));
		foreach (GameObject competitor in wheelchair.Competitors) competitor.active = false;

		w = timing.gameObject;
		Labels(w, "lbTitle");
		// btFixedCourse is a plain button with no NavigationButton, unlike btVariableCourse next
		// to it.
		Buttons(w, "btFixedCourse");
		Nav(w, "btVariableCourse", variableCourse);
		Nav(w, "btBack", play);

		w = fixedCourse.gameObject;
		Buttons(w, "btAccept", "btBack");
		Toggles(w, "tgPlayBackwards");

		w = variableCourse.gameObject;
		Buttons(w, "btAccept");
		Nav(w, "btBack", timing);
		Child<BitPicture>(w, "ptCourseMap");
		g = Group(w, "groupVariableCourse");
		Labels(g, "lbVariableCourse", "lbVariableCourseSelected");
		Child<BitList>(g, "lsVariableCourse");
		// One map per course variation, named Course0 up to Course(n-1): with n = 3, Course0,
		// Course1 and Course2.
		Texture[] maps = new Texture[GameManager.TIMING_EVENTS_VARIATIONS];
		for (int i = 0; i < maps.Length; i++) maps[i] = new Texture { name = "Course" + i };
		variableCourse.CourseMapsTextures = maps;

		w = qualifying.gameObject;
		Labels(w, "lbTitle");
		Nav(w, "btQualifyingMatchCPU", qualifyingCpu);
		Nav(w, "btQualifyingMatchPlayer", qualifyingPlayer);
		Nav(w, "btBack", play);

		w = qualifyingCpu.gameObject;
		Labels(w, "lbTitle");
		// Here btQualifyingMatchCPU is a plain button, while the button of the same name in
		// QualifyingEvent navigates to this window.
		Buttons(w, "btQualifyingMatchCPU");
		Nav(w, "btBack", qualifying);
		Toggles(w, "tgAllowFinish");
		g = Group(w, "groupDifficulty");
		Labels(g, "lbDifficulty");
		// Five difficulty toggles, each switching off the other four.
		OneOf(Toggles(g, "tgVeryEasy", "tgEasy", "tgNormal", "tgHard", "tgVeryHard"));

		// Two players: the opponent list shows when "select opponent" is clicked.
		w = qualifyingPlayer.gameObject;
		Labels(w, "lbTitle");
		Buttons(w, "btPlayVsGuest");
		Nav(w, "btBack", qualifying);
		Toggles(w, "tgAllowFinish");
		g = Group(w, "groupProfiles");
		Buttons(g, "btChangeProfile", "btPlay");
		Child<BitList>(g, "lsProfiles").Visible = false;

		w = tutorials.gameObject;
		Labels(w, "lbTitle");
		// The two event tutorials are plain buttons; only btObstacleTutorials and btBack navigate.
		Buttons(w, "btTimingEventTutorial", "btQualifyingEventTutorial");
		Nav(w, "btObstacleTutorials", obstacleTutorials);
		Nav(w, "btBack", play);

		w = obstacleTutorials.gameObject;
		Labels(w, "lbTitle");
		// One plain button per obstacle tutorial; btBack returns to the tutorials window.
		Buttons(w, "btStart", "btZigZag", "bt180Square", "btCircledCylinder", "btReverseGate", "btEightFigure", "bt360Square", "btPlatform", "btFinish");
		Nav(w, "btBack", tutorials);
	}

	// A hidden menu window carrying its menu script.
	static T Menu<T>(GameObject root, string name) where T : AbstractMenuClass
	{
		// The script goes on the window control's own object, so window and script share one
		// GameObject and each window's path is MainMenu/<name>.
		return Add<T>(Window(root, name).gameObject);
	}

	/// <summary>
	/// Returns the group's GameObject rather than the BitGroup so it can be the parent of further
	/// children.
	/// </summary>
	static GameObject Group(GameObject parent, string name) { return Child<BitGroup>(parent, name).gameObject; }

	/// <summary>
	/// These three helpers return nothing; the controls they make are reached through their paths,
	/// as the typed commands do.
	/// </summary>
	static void Labels(GameObject parent, params string[] names) { foreach (string n in names) Child<BitLabel>(parent, n); }

	static void Buttons(GameObject parent, params string[] names) { foreach (string n in names) Child<BitButton>(parent, n); }

	static void Sliders(GameObject parent, params string[] names) { foreach (string n in names) Child<BitHorizontalSlider>(parent, n); }

	static BitToggle[] Toggles(GameObject parent, params string[] names)
	{
		// Returned in the order of the names, which OneOf and the division labels rely on.
		return System.Array.ConvertAll(names, n => Child<BitToggle>(parent, n));
	}

	// A button that only navigates: its NavigationButton shows TARGET from the window the button sits in.
	static void Nav(GameObject window, string name, AbstractMenuClass target, string text = "")
	{
		// The NavigationButton is added on the button's own object and targets the menu script,
		// not the window control.
		Add<NavigationButton>(Child<BitButton>(window, name, text).gameObject).TargetMenuWindow = target;
	}

	// Toggles of which one is on: each one's ToggleGroupSwitch turns the others off.
	static void OneOf(BitToggle[] toggles)
	{
		// Each toggle's group is every other toggle, matched by reference: for tgMan and tgWoman
		// each lists only the other, and a single toggle gets an empty group.
		foreach (BitToggle t in toggles)
			Add<ToggleGroupSwitch>(t.gameObject).ToggleGroup = System.Array.FindAll(toggles, o => o != t);
	}
}
