/*
 * Edits game speed, two control sensitivities, hint lines, interface language and input device.
 * ActivateWindow loads the stored configuration into the sliders and toggles and backs up the
 * language and input device. The language and input toggles write into the configuration as soon
 * as they change, and a language change also reloads text and relabels the window. The sliders and
 * the hint toggle change only the controls until Accept, which rounds the sliders to one decimal,
 * writes them with hint lines and language, saves and returns. Cancel restores language and input
 * device and returns without saving.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class OptionsMenuScript : AbstractMenuClass
{
	private BitButton btAccept;
	private BitButton btReset;
	private BitButton btCancel;
	
	private BitLabel lbGameSpeedValue;
	private BitHorizontalSlider sliderGameSpeed;
	
	private BitLabel lbControlXaxisValue;
	private BitHorizontalSlider sliderControlXaxis;
	
	private BitLabel lbControlYaxisValue;
	private BitHorizontalSlider sliderControlYaxis;
	
	private BitToggle tgShowHintLines;
	private BitToggle tgEnglish;
	private BitToggle tgSpanish;
	private BitToggle tgJoystick;
	private BitToggle tgMouse;
	
	/// <summary>
	/// Re-read in ActivateWindow as well as Start, so each opening works on the configuration
	/// GameManager holds at that moment.
	/// </summary>
	private GameConfiguration gameConf;
	/// <summary>
	/// Backups for the two settings the toggles apply immediately; the sliders need none because
	/// they write nothing until Accept.
	/// </summary>
	private SystemLanguage backupLanguage;
	private PlayerInput backupPlayerInput;
	
	public override void Start ()
	{
		gameConf = GameManager.Instance.GameConfiguration;
		
		btAccept = transform.FindChild("btAccept").GetComponent<BitButton>();
		btReset = transform.FindChild("btReset").GetComponent<BitButton>();
		btCancel = transform.FindChild("btCancel").GetComponent<BitButton>();
		
		lbGameSpeedValue = transform.FindChild("groupSliders").FindChild("lbGameSpeedValue").GetComponent<BitLabel>();
		sliderGameSpeed = transform.FindChild("groupSliders").FindChild("sliderGameSpeed").GetComponent<BitHorizontalSlider>();
		
		lbControlXaxisValue = transform.FindChild("groupSliders").FindChild("lbControlXaxisValue").GetComponent<BitLabel>();
		sliderControlXaxis = transform.FindChild("groupSliders").FindChild("sliderControlXaxis").GetComponent<BitHorizontalSlider>();
		
		lbControlYaxisValue = transform.FindChild("groupSliders").FindChild("lbControlYaxisValue").GetComponent<BitLabel>();
		sliderControlYaxis = transform.FindChild("groupSliders").FindChild("sliderControlYaxis").GetComponent<BitHorizontalSlider>();
		
		tgShowHintLines = transform.FindChild("groupAids").FindChild("tgShowHintLines").GetComponent<BitToggle>();
		tgEnglish = transform.FindChild("groupLanguage").FindChild("tgEnglish").GetComponent<BitToggle>();
		tgSpanish = transform.FindChild("groupLanguage").FindChild("tgSpanish").GetComponent<BitToggle>();
		tgJoystick = transform.FindChild("groupControls").FindChild("tgJoystick").GetComponent<BitToggle>();
		tgMouse = transform.FindChild("groupControls").FindChild("tgMouse").GetComponent<BitToggle>();
		
		btAccept.MouseClick +=new MouseClickEventHandler(btAccept_MouseClick);
		btReset.MouseClick +=new MouseClickEventHandler(btReset_MouseClick);
		btCancel.MouseClick +=new MouseClickEventHandler(btCancel_MouseClick);
		
		sliderGameSpeed.ValueChanged += new ValueChangedEventHandler(sliderGameSpeed_ValueChanged);
		sliderControlXaxis.ValueChanged += new ValueChangedEventHandler(sliderControlXaxis_ValueChanged);
		sliderControlYaxis.ValueChanged += new ValueChangedEventHandler(sliderControlYaxis_ValueChanged);
		tgEnglish.ValueChanged += new ValueChangedEventHandler(tgEnglish_ValueChanged);
		tgSpanish.ValueChanged += new ValueChangedEventHandler(tgSpanish_ValueChanged);
		
		tgJoystick.ValueChanged += new ValueChangedEventHandler(tgJoystick_ValueChanged);
		tgMouse.ValueChanged +=new ValueChangedEventHandler(tgMouse_ValueChanged);
		
		
		base.Start();
	}
	
	public override void ActivateWindow()
	{
		gameConf = GameManager.Instance.GameConfiguration;
		backupLanguage = gameConf.Language;
		backupPlayerInput = gameConf.playerInput;
		// Slider values are reloaded from the configuration on every opening, so edits left by a
		// cancelled visit are discarded.
		sliderGameSpeed.Value = gameConf.GameSpeed;
		sliderControlXaxis.Value = gameConf.ControlXaxisSensitivity;
		sliderControlYaxis.Value = gameConf.ControlYaxisSensitivity;
		tgShowHintLines.Value = gameConf.ShowHintLines;
		
		// Any language other than Spanish selects English, and Accept would then store English.
		if(gameConf.Language == SystemLanguage.Spanish)
			tgSpanish.Value = true;
		else
			tgEnglish.Value = true;
		
		// Any device other than JoystickOrKeyboard shows as Mouse.
		if(gameConf.playerInput == PlayerInput.JoystickOrKeyboard)
		{
			tgJoystick.Value = true;
			tgMouse.Value =false;
		}
		else
		{
			tgJoystick.Value = false;
			tgMouse.Value =true;
		}
		
		base.ActivateWindow();
	}

    protected override void Update()
    {
        base.Update();
    }

	private void btAccept_MouseClick(object sender, MouseEventArgs e)
	{
		// Rounded to one decimal, like the value labels: a slider at 1.26 is stored as 1.3.
		gameConf.GameSpeed = (float)System.Math.Round(sliderGameSpeed.Value,1);
		gameConf.ControlXaxisSensitivity = (float)System.Math.Round(sliderControlXaxis.Value,1);
		gameConf.ControlYaxisSensitivity = (float)System.Math.Round(sliderControlYaxis.Value,1);
		gameConf.ShowHintLines = tgShowHintLines.Value;
		
		// The input device is not written here because its toggles have already put it in
		// gameConf.
		if(tgSpanish.Value == true)
			gameConf.Language = SystemLanguage.Spanish;
		else
			gameConf.Language = SystemLanguage.English;
		
		GameManager.Instance.SaveGameConfiguration();
		
		GoToReturnWindow();
	}
	
	/// <summary>
	/// Resets only the controls, not the configuration: sliders go to 1 and hint lines off, taking
	/// effect on Accept. Language and input device are left as they are.
	/// </summary>
	private void btReset_MouseClick(object sender, MouseEventArgs e)
	{
		sliderGameSpeed.Value = 1;
		sliderControlXaxis.Value = 1;
		sliderControlYaxis.Value = 1;
		tgShowHintLines.Value = false;
	}

	/// <summary>
	/// Slider and hint-line edits need no undo because they never reached gameConf. Only the
	/// live-applied language and input device are restored before the text is reloaded.
	/// </summary>
	private void btCancel_MouseClick(object sender, MouseEventArgs e)
	{
		gameConf.Language = backupLanguage;
		gameConf.playerInput = backupPlayerInput;
		GameManager.Instance.ReloadLocalizatedText();
		GoToReturnWindow();
	}
	
	private void sliderGameSpeed_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		// Shows the slider at one decimal, so 0.94 shows as 0.9, the same rounding Accept stores.
		lbGameSpeedValue.Text = System.Math.Round(sliderGameSpeed.Value,1).ToString();
	}
	
	private void sliderControlXaxis_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		lbControlXaxisValue.Text = System.Math.Round(sliderControlXaxis.Value,1).ToString();
	}
	
	private void sliderControlYaxis_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		lbControlYaxisValue.Text = System.Math.Round(sliderControlYaxis.Value,1).ToString();
	}
	
	/// <summary>
	/// Turning Spanish on turns English off and switches the language at once, reloading text and
	/// relabelling this window. Turning it off while English is also off turns it back on, so one
	/// language stays selected.
	/// </summary>
	private void tgSpanish_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if(tgSpanish.Value)
		{
			tgEnglish.Value = false;

			gameConf.Language = SystemLanguage.Spanish;
			GameManager.Instance.ReloadLocalizatedText();
			LocalizeControls();
		}
		else if(tgEnglish.Value == false)
			tgSpanish.Value = true;
	}
	
	private void tgEnglish_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if(tgEnglish.Value)
		{
			tgSpanish.Value = false;
			
			gameConf.Language = SystemLanguage.English;
			GameManager.Instance.ReloadLocalizatedText();
			LocalizeControls();
		}
		else if(tgSpanish.Value == false)
			tgEnglish.Value = true;
	}
	
	/// <summary>
	/// The input pair follows the same rule. The chosen device goes into gameConf at once with
	/// nothing reloaded, and Cancel restores it from the backup.
	/// </summary>
	private void tgJoystick_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if(tgJoystick.Value)
		{
			tgMouse.Value = false;
			gameConf.playerInput = PlayerInput.JoystickOrKeyboard;
		}
		else if(tgMouse.Value == false)
			tgJoystick.Value = true;
	}
	
	private void tgMouse_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if(tgMouse.Value)
		{
			tgJoystick.Value = false;
			gameConf.playerInput = PlayerInput.Mouse;
		}
		else if(tgJoystick.Value == false)
			tgMouse.Value = true;
	}

	protected override void LocalizeControls ()
	{
		// Toggles and buttons are set through cached fields and group labels through name lookups.
		// The language toggles call this again, so the open window changes language.
		transform.FindChild("groupLanguage").FindChild("lbLanguage").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("LANGUAGE_WORD");
		tgSpanish.Text = GameManager.Instance.GetLocalizedText("SPANISH");
		tgEnglish.Text = GameManager.Instance.GetLocalizedText("ENGLISH");

		btAccept.Text = GameManager.Instance.GetLocalizedText("ACCEPT");
		btReset.Text = GameManager.Instance.GetLocalizedText("RESET_TO_DEFAULT");
		btCancel.Text = GameManager.Instance.GetLocalizedText("CANCEL");
		
		transform.FindChild("groupSliders").FindChild("lbControlSensibility").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("CONTROL_SENSIBILITY");
		transform.FindChild("groupSliders").FindChild("lbControlXaxis").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("X_AXIS");
		transform.FindChild("groupSliders").FindChild("lbControlYaxis").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("Y_AXIS");
		transform.FindChild("groupSliders").FindChild("lbGameSpeed").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("GAME_SPEED");

		transform.FindChild("groupAids").FindChild("lbAids").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("AIDS");
		transform.FindChild("groupAids").FindChild("tgShowHintLines").GetComponent<BitToggle>().Text = GameManager.Instance.GetLocalizedText("SHOW_HINT_LINES");

		transform.FindChild("groupControls").FindChild("lbControls").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("CONTROLS");
		tgJoystick.Text = GameManager.Instance.GetLocalizedText("JOYSTICK");
		tgMouse.Text = GameManager.Instance.GetLocalizedText("MOUSE");
	}

}
