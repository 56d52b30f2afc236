/*
 * General options window for game speed, maximum forward wheelchair speed and the hint-line
 * toggle. Start finds the controls and wires their handlers, and ActivateWindow loads the saved
 * configuration into them. The value-changed handlers mirror each slider in its label, rounded to
 * one decimal. Values reach the configuration only when accept is pressed, which also saves it.
 * Cancel returns without saving, so the next activation shows the stored values again.
 */
using Bitverse.Unity.Gui;
using UnityEngine;
using System;

public class GeneralsOptionsMenu : AbstractMenuClass
{
	private BitButton btAccept;
	private BitButton btCancel;
	private BitButton btReset;
	private BitLabel lbGameSpeedValue;
	private BitHorizontalSlider sliderGameSpeed;
	private BitLabel lbWheelchairSpeedValue;
	private BitHorizontalSlider sliderWheelchairSpeed;
	private BitToggle tgShowHintLines;
	
	public override void Start ()
	{
		this.btAccept = this.transform.FindChild("btAccept").GetComponent<BitButton>();
		this.btCancel = this.transform.FindChild("btCancel").GetComponent<BitButton>();
		this.btReset = this.transform.FindChild("btReset").GetComponent<BitButton>();
		this.tgShowHintLines = this.transform.FindChild("tgShowHintLines").GetComponent<BitToggle>();
		// These paths go through the groupGameSeed and groupWheelchair children, and each must
		// match the scene hierarchy exactly for the lookup to find its component.
		this.lbGameSpeedValue = this.transform.FindChild("groupGameSeed/lbGameSpeedValue").GetComponent<BitLabel>();
		this.sliderGameSpeed = this.transform.FindChild("groupGameSeed/sliderGameSpeed").GetComponent<BitHorizontalSlider>();
		this.lbWheelchairSpeedValue = this.transform.FindChild("groupWheelchair/lbWheelchairSpeedValue").GetComponent<BitLabel>();
		this.sliderWheelchairSpeed = this.transform.FindChild("groupWheelchair/sliderWheelchairSpeed").GetComponent<BitHorizontalSlider>();
		
		this.btAccept.MouseClick += new MouseClickEventHandler(btAccept_MouseClick);
		this.btCancel.MouseClick += new MouseClickEventHandler(btCancel_MouseClick);
		this.btReset.MouseClick += new MouseClickEventHandler(btReset_MouseClick);
		this.sliderGameSpeed.ValueChanged += new ValueChangedEventHandler(sliderGameSpeed_ValueChanged);
		this.sliderWheelchairSpeed.ValueChanged += new ValueChangedEventHandler(sliderWheelchairSpeed_ValueChanged);
		
		base.Start();
	}
	
	public override void ActivateWindow ()
	{
		// Configuration values go onto the sliders unscaled, so a stored wheelchair speed of 6
		// puts that slider at 6.
		this.sliderGameSpeed.Value = GameManager.Instance.GameConfiguration.AccessibilityGameSpeed;
		this.tgShowHintLines.Value = GameManager.Instance.GameConfiguration.ShowHintLines;
		this.sliderWheelchairSpeed.Value = GameManager.Instance.GameConfiguration.WheelchairMaxForwardSpeed;
		
		base.ActivateWindow ();
	}
	
	private void btAccept_MouseClick (object sender, MouseEventArgs e)
	{
		GameManager.Instance.GameConfiguration.ShowHintLines = this.tgShowHintLines.Value;
		// Both speeds are rounded to one decimal before storing, so a game speed slider at 1.04 is
		// saved as 1. The hint-line flag is copied as is.
		GameManager.Instance.GameConfiguration.AccessibilityGameSpeed = (float)Math.Round(this.sliderGameSpeed.Value, 1);
		GameManager.Instance.GameConfiguration.WheelchairMaxForwardSpeed = (float)Math.Round(this.sliderWheelchairSpeed.Value, 1);
		GameManager.Instance.SaveGameConfiguration();
	}
	
	private void btCancel_MouseClick (object sender, MouseEventArgs e)
	{
		this.GoToReturnWindow();
	}
	
	private void btReset_MouseClick (object sender, MouseEventArgs e)
	{
		// Reset puts game speed at 1 and wheelchair speed at 6. The hint-line toggle keeps its
		// state, and nothing is stored until accept.
		this.sliderGameSpeed.Value = 1f;
		this.sliderWheelchairSpeed.Value = 6f;
	}
	
	void sliderGameSpeed_ValueChanged (object sender, ValueChangedEventArgs e)
	{
		// Only the label changes here; a slider at 5.96 displays 6, and the configuration is not
		// touched until accept.
		this.lbGameSpeedValue.Text = Math.Round(this.sliderGameSpeed.Value,1).ToString();
	}
	
	void sliderWheelchairSpeed_ValueChanged (object sender, ValueChangedEventArgs e)
	{
		this.lbWheelchairSpeedValue.Text = Math.Round(this.sliderWheelchairSpeed.Value,1).ToString();
	}
	
	protected override void LocalizeControls ()
	{
		this.btAccept.Text = GameManager.Instance.GetLocalizedText ("ACCEPT");
		this.btCancel.Text = GameManager.Instance.GetLocalizedText ("CANCEL");
		this.btReset.Text = GameManager.Instance.GetLocalizedText ("RESET_TO_DEFAULT");
		this.transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText ("GENERAL_OPTIONS");
		this.tgShowHintLines.Text = GameManager.Instance.GetLocalizedText("SHOW_HINT_LINES");
		this.transform.FindChild("groupGameSeed/lbGameSpeed").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("GAME_SPEED");
		this.transform.FindChild("groupWheelchair/lbWheelchairSpeed").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("WHEELCHAIR_SPEED");
	}
}
