/*
 * Controls settings window that picks the input mode from three toggles and edits the X and Y axis
 * sensitivity and the one-button interface speed with sliders. Start looks up the controls and
 * wires their events, ActivateWindow copies the saved configuration into them, and the
 * value-changed handlers keep each value label in step with its slider. Unlike the audio settings,
 * nothing here takes effect while editing. Only accept writes the configuration and saves it, and
 * cancel returns to the previous window without touching it.
 */
using Bitverse.Unity.Gui;
using UnityEngine;
using System;

public class ControlsMenu : AbstractMenuClass
{
	private BitButton btAccept;
	private BitButton btCancel;
	private BitButton btReset;
	private BitToggle tgJoystick;
	private BitToggle tgMouse;
	private BitToggle tgOneButton;
	
	private BitLabel lbControlXaxisValue;
	private BitHorizontalSlider sliderControlXaxis;
	private BitLabel lbControlYaxisValue;
	private BitHorizontalSlider sliderControlYaxis;
	private BitLabel lbOneButtonInterfaceSpeedValue;
	private BitHorizontalSlider sliderOneButtonInterfaceSpeed;
	
	
	/// <summary>
	/// The input toggles and speed controls sit under groupControls and the sensitivity controls
	/// under groupSensibility. Each path must match the scene hierarchy for the lookup to find its
	/// component.
	/// </summary>
	public override void Start ()
	{
		this.btAccept = this.transform.FindChild("btAccept").GetComponent<BitButton>();
		this.btCancel = this.transform.FindChild("btCancel").GetComponent<BitButton>();
		this.btReset = this.transform.FindChild("btReset").GetComponent<BitButton>();
		this.tgJoystick = this.transform.FindChild("groupControls/tgJoystick").GetComponent<BitToggle>();
		this.tgMouse = this.transform.FindChild("groupControls/tgMouse").GetComponent<BitToggle>();
		this.tgOneButton = this.transform.FindChild("groupControls/tgOneButton").GetComponent<BitToggle>();
		this.lbControlXaxisValue = this.transform.FindChild("groupSensibility/lbControlXaxisValue").GetComponent<BitLabel>();
		this.sliderControlXaxis = this.transform.FindChild("groupSensibility/sliderControlXaxis").GetComponent<BitHorizontalSlider>();
		this.lbControlYaxisValue = this.transform.FindChild("groupSensibility/lbControlYaxisValue").GetComponent<BitLabel>();
		this.sliderControlYaxis = this.transform.FindChild("groupSensibility/sliderControlYaxis").GetComponent<BitHorizontalSlider>();
		this.lbOneButtonInterfaceSpeedValue = this.transform.FindChild("groupControls/lbOneButtonInterfaceSpeedValue").GetComponent<BitLabel>();
		this.sliderOneButtonInterfaceSpeed = this.transform.FindChild("groupControls/sliderOneButtonInterfaceSpeed").GetComponent<BitHorizontalSlider>();
		
		this.btAccept.MouseClick += new MouseClickEventHandler(btAccept_MouseClick);
		this.btCancel.MouseClick += new MouseClickEventHandler(btCancel_MouseClick);
		this.btReset.MouseClick += new MouseClickEventHandler(btReset_MouseClick);
		this.sliderControlXaxis.ValueChanged += new ValueChangedEventHandler(sliderControlXaxis_ValueChanged);
		this.sliderControlYaxis.ValueChanged += new ValueChangedEventHandler(sliderControlYaxis_ValueChanged);
		this.sliderOneButtonInterfaceSpeed.ValueChanged += new ValueChangedEventHandler(sliderOneButtonInterfaceSpeed_ValueChanged);
		
		base.Start();
	}
	
	public override void ActivateWindow ()
	{
		// Only the toggle for the stored mode is set to true, and the other two are left as they
		// are. If playerInput holds none of the three listed values, no toggle is changed.
		switch (GameManager.Instance.GameConfiguration.playerInput)
		{
		case PlayerInput.JoystickOrKeyboard:
			this.tgJoystick.Value = true;
			break;
		case PlayerInput.Mouse:
			this.tgMouse.Value = true;
			break;
		case PlayerInput.OneButton:
			this.tgOneButton.Value = true;
			break;
		}
		
		// Sensitivities and speed go onto the sliders unscaled, so a stored 1.3 puts the X axis
		// slider at 1.3.
		this.sliderControlXaxis.Value = GameManager.Instance.GameConfiguration.ControlXaxisSensitivity;
		this.sliderControlYaxis.Value = GameManager.Instance.GameConfiguration.ControlYaxisSensitivity;
		this.sliderOneButtonInterfaceSpeed.Value = GameManager.Instance.GameConfiguration.OneButtonInterfaceSpeed;
		
		base.ActivateWindow ();
	}
	
	private void btAccept_MouseClick (object sender, MouseEventArgs e)
	{
		// Both sensitivities are rounded to one decimal, so 1.26 is stored as 1.3. The interface
		// speed is stored exactly as the slider reports it.
		GameManager.Instance.GameConfiguration.ControlXaxisSensitivity = (float)Math.Round(this.sliderControlXaxis.Value, 1);
		GameManager.Instance.GameConfiguration.ControlYaxisSensitivity = (float)Math.Round(this.sliderControlYaxis.Value, 1);
		GameManager.Instance.GameConfiguration.OneButtonInterfaceSpeed = this.sliderOneButtonInterfaceSpeed.Value;
		
		// Toggles are checked in the order joystick, then mouse. If neither is on, the one-button
		// mode is chosen whatever the state of its own toggle.
		if (this.tgJoystick.Value)
		{
			GameManager.Instance.GameConfiguration.playerInput = PlayerInput.JoystickOrKeyboard;
		}
		else if (this.tgMouse.Value)
		{
			GameManager.Instance.GameConfiguration.playerInput = PlayerInput.Mouse;
		}
		else
		{
			GameManager.Instance.GameConfiguration.playerInput = PlayerInput.OneButton;
		}
		
		GameManager.Instance.SaveGameConfiguration();
	}
	
	private void btCancel_MouseClick (object sender, MouseEventArgs e)
	{
		// Cancel leaves the configuration untouched, so the next ActivateWindow reloads the last
		// saved values into the controls.
		this.GoToReturnWindow();
	}
	
	private void btReset_MouseClick (object sender, MouseEventArgs e)
	{
		// Defaults are 1 for both axes and 20 for the interface speed. The input mode is not
		// reset, and nothing is stored until accept.
		this.sliderControlXaxis.Value = 1f;
		this.sliderControlYaxis.Value = 1f;
		this.sliderOneButtonInterfaceSpeed.Value = 20f;
	}
	
	void sliderControlXaxis_ValueChanged (object sender, ValueChangedEventArgs e)
	{
		// The axis label is rounded to one decimal, so 1.26 reads as 1.3, which matches what
		// accept would store.
		this.lbControlXaxisValue.Text = Math.Round(this.sliderControlXaxis.Value,1).ToString();
	}
	
	void sliderControlYaxis_ValueChanged (object sender, ValueChangedEventArgs e)
	{
		this.lbControlYaxisValue.Text = Math.Round(this.sliderControlYaxis.Value,1).ToString();
	}
	
	void sliderOneButtonInterfaceSpeed_ValueChanged (object sender, ValueChangedEventArgs e)
	{
		// The speed label shows the raw slider value without rounding, unlike the two axis labels.
		this.lbOneButtonInterfaceSpeedValue.Text = this.sliderOneButtonInterfaceSpeed.Value.ToString();
	}
	
	protected override void LocalizeControls ()
	{		
		this.transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText ("CONTROLS");
		this.btAccept.Text = GameManager.Instance.GetLocalizedText ("ACCEPT");
		this.btCancel.Text = GameManager.Instance.GetLocalizedText ("CANCEL");
		this.btReset.Text = GameManager.Instance.GetLocalizedText ("RESET_TO_DEFAULT");

		this.transform.FindChild("groupControls/lbControls").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText ("CONTROLS");
		this.tgJoystick.Text = GameManager.Instance.GetLocalizedText ("JOYSTICK");
		this.tgMouse.Text = GameManager.Instance.GetLocalizedText ("MOUSE");
		this.tgOneButton.Text = GameManager.Instance.GetLocalizedText ("ONE_BUTTON");
		this.transform.FindChild("groupSensibility/lbControlSensibility").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText ("CONTROL_SENSIBILITY");
		this.transform.FindChild("groupSensibility/lbControlXaxis").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText ("X_AXIS");
		this.transform.FindChild("groupSensibility/lbControlYaxis").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText ("Y_AXIS");
		this.transform.FindChild("groupControls/lbOneButtonInterfaceSpeed").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText ("ONE_BUTTON_INTERFACE_SPEED");
		
	}
}
