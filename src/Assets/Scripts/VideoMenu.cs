/*
 * Lets the player tune screen brightness and contrast with two sliders. Moving a slider rounds its
 * value to one decimal, shows it in the matching label and applies it straight to CameraTarget as
 * a live preview. ActivateWindow loads the sliders from the saved configuration. Accept stores the
 * rounded values and saves them; Cancel only drops the preview. Both put CameraTarget back to
 * brightness 0 and contrast 1.
 */
using System;
using Bitverse.Unity.Gui;
using UnityEngine;

public class VideoMenu : AbstractMenuClass
{
	private BitButton btAccept;

	private BitButton btCancel;

	private BitButton btReset;

	private BitLabel lbBrightnessValue;

	private BitHorizontalSlider sliderBrightness;

	private BitLabel lbContrastValue;

	private BitHorizontalSlider sliderContrast;

	/// <summary>
	/// Effect that receives the live slider values while the menu is open.
	/// </summary>
	public BrightnessContrastEffect CameraTarget;

	public override void Start()
	{
		// Child controls are found by their paths in the menu hierarchy, so renaming or moving one
		// in the scene breaks these lookups.
		this.btAccept = base.transform.FindChild("btAccept").GetComponent<BitButton>();
		this.btCancel = base.transform.FindChild("btCancel").GetComponent<BitButton>();
		this.btReset = base.transform.FindChild("btReset").GetComponent<BitButton>();
		this.lbBrightnessValue = base.transform.FindChild("groupBrightness/lbBrightnessValue").GetComponent<BitLabel>();
		this.sliderBrightness = base.transform.FindChild("groupBrightness/sliderBrightness").GetComponent<BitHorizontalSlider>();
		this.lbContrastValue = base.transform.FindChild("groupContrast/lbContrastValue").GetComponent<BitLabel>();
		this.sliderContrast = base.transform.FindChild("groupContrast/sliderContrast").GetComponent<BitHorizontalSlider>();
		this.btAccept.MouseClick += this.btAccept_MouseClick;
		this.btCancel.MouseClick += this.btCancel_MouseClick;
		this.btReset.MouseClick += this.btReset_MouseClick;
		this.sliderBrightness.ValueChanged += this.sliderBrightness_ValueChanged;
		this.sliderContrast.ValueChanged += this.sliderContrast_ValueChanged;
		base.Start();
	}

	public override void ActivateWindow()
	{
		this.sliderBrightness.Value = GameManager.Instance.GameConfiguration.Brightness;
		this.sliderContrast.Value = GameManager.Instance.GameConfiguration.Contrast;
		base.ActivateWindow();
	}

	private void btAccept_MouseClick(object sender, MouseEventArgs e)
	{
		// Rounded the same way as the preview, so a slider at 0.46 is saved as 0.5, just as it was
		// shown.
		GameManager.Instance.GameConfiguration.Brightness = (float)Math.Round(this.sliderBrightness.Value, 1);
		GameManager.Instance.GameConfiguration.Contrast = (float)Math.Round(this.sliderContrast.Value, 1);
		GameManager.Instance.SaveGameConfiguration();
		// Once the settings are saved, the preview is cleared and CameraTarget returns to neutral
		// values.
		this.CameraTarget.Brightness = 0f;
		this.CameraTarget.Contrast = 1f;
	}

	private void btCancel_MouseClick(object sender, MouseEventArgs e)
	{
		this.CameraTarget.Brightness = 0f;
		this.CameraTarget.Contrast = 1f;
		base.GoToReturnWindow();
	}

	private void btReset_MouseClick(object sender, MouseEventArgs e)
	{
		// Only the sliders change here; nothing is saved until Accept.
		this.sliderBrightness.Value = GameConfiguration.DEFAULT_BRIGHTNESS;
		this.sliderContrast.Value = GameConfiguration.DEFAULT_CONTRAST;
	}

	private void sliderBrightness_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		// Math.Round keeps one decimal, so a slider at 1.234 shows 1.2.
		this.lbBrightnessValue.Text = Math.Round(this.sliderBrightness.Value, 1).ToString();
		this.CameraTarget.Brightness = (float)Math.Round(this.sliderBrightness.Value, 1);
	}

	private void sliderContrast_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		this.lbContrastValue.Text = Math.Round(this.sliderContrast.Value, 1).ToString();
		this.CameraTarget.Contrast = (float)Math.Round(this.sliderContrast.Value, 1);
	}

	protected override void LocalizeControls()
	{
		this.btAccept.Text = GameManager.Instance.GetLocalizedText("ACCEPT");
		this.btCancel.Text = GameManager.Instance.GetLocalizedText("CANCEL");
		this.btReset.Text = GameManager.Instance.GetLocalizedText("RESET_TO_DEFAULT");
		base.transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("VIDEO");
		base.transform.FindChild("groupBrightness/lbBrightness").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("BRIGHTNESS");
		base.transform.FindChild("groupContrast/lbContrast").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("CONTRAST");
	}
}
