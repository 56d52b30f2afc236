/*
 * Audio settings window that shows the stored effects and music volumes on sliders scaled up by
 * ten, previews slider moves live through the audio manager, and writes the values back on accept.
 * Start must run first so the control fields are found and the handlers attached; ActivateWindow
 * then loads the configuration into the controls. Slider moves already change playback volume, so
 * cancel restores the saved volumes before leaving. Accept stores the values and persists them
 * through SaveGameConfiguration.
 */
using Bitverse.Unity.Gui;
using UnityEngine;
using System;

public class AudioMenu : AbstractMenuClass
{
	private BitButton btAccept;
	private BitButton btCancel;
	private BitButton btReset;
	private BitLabel lbFxVolumeValue;
	private BitHorizontalSlider sliderFxVolume;
	private BitLabel lbMusicVolumeValue;
	private BitHorizontalSlider sliderMusicVolume;
	private BitToggle tgClosedCaptions;
	
	/// <summary>
	/// Controls are found by child path under this transform, so each path must match the scene
	/// hierarchy or GetComponent is called on a null result. base.Start runs last, after every
	/// field and handler is in place.
	/// </summary>
	public override void Start ()
	{
		this.btAccept = this.transform.FindChild("btAccept").GetComponent<BitButton>();
		this.btCancel = this.transform.FindChild("btCancel").GetComponent<BitButton>();
		this.btReset = this.transform.FindChild("btReset").GetComponent<BitButton>();
		this.lbFxVolumeValue = this.transform.FindChild("groupFxVolume/lbFxVolumeValue").GetComponent<BitLabel>();
		this.sliderFxVolume = this.transform.FindChild("groupFxVolume/sliderFxVolume").GetComponent<BitHorizontalSlider>();
		this.lbMusicVolumeValue = this.transform.FindChild("groupMusicVolume/lbMusicVolumeValue").GetComponent<BitLabel>();
		this.sliderMusicVolume = this.transform.FindChild("groupMusicVolume/sliderMusicVolume").GetComponent<BitHorizontalSlider>();
		this.tgClosedCaptions = this.transform.FindChild("tgClosedCaptions").GetComponent<BitToggle>();		
		
		this.btAccept.MouseClick += new MouseClickEventHandler(btAccept_MouseClick);
		this.btCancel.MouseClick += new MouseClickEventHandler(btCancel_MouseClick);
		this.btReset.MouseClick += new MouseClickEventHandler(btReset_MouseClick);
		this.sliderFxVolume.ValueChanged += new ValueChangedEventHandler(sliderFxVolume_ValueChanged);
		this.sliderMusicVolume.ValueChanged += new ValueChangedEventHandler(sliderMusicVolume_ValueChanged);
		
		base.Start();
	}
	
	public override void ActivateWindow ()
	{
		// Configuration volumes are multiplied by ten for the slider, so a stored 0.7 shows as 7.
		this.sliderFxVolume.Value = GameManager.Instance.GameConfiguration.FxVolume * 10f;
		this.sliderMusicVolume.Value = GameManager.Instance.GameConfiguration.MusicVolume * 10f;
		this.tgClosedCaptions.Value = GameManager.Instance.GameConfiguration.ClosedCaptions;
		
		base.ActivateWindow ();
	}
	
	private void btAccept_MouseClick (object sender, MouseEventArgs e)
	{
		// Dividing by ten and rounding to one decimal undoes the display scaling: a slider at 7.34
		// gives 0.734, which is stored as 0.7.
		GameManager.Instance.GameConfiguration.FxVolume = (float)Math.Round(this.sliderFxVolume.Value / 10, 1);
		GameManager.Instance.GameConfiguration.MusicVolume = (float)Math.Round(this.sliderMusicVolume.Value / 10, 1);
		GameManager.Instance.GameConfiguration.ClosedCaptions = this.tgClosedCaptions.Value;
		GameManager.Instance.SaveGameConfiguration();
	}
	
	private void btCancel_MouseClick (object sender, MouseEventArgs e)
	{
		// The slider handlers change the live volume while the user drags, so the saved values are
		// pushed back to the audio manager here before the window is left.
		GameManager.Instance.AudioManager.setFxVolume (GameManager.Instance.GameConfiguration.FxVolume);
		GameManager.Instance.AudioManager.setMusicVolume(GameManager.Instance.GameConfiguration.MusicVolume);
		this.GoToReturnWindow();
	}
	
	private void btReset_MouseClick (object sender, MouseEventArgs e)
	{
		// Reset only moves the sliders to 10 and 7, which become 1.0 and 0.7 once accepted. Closed
		// captions keep their current state, and nothing is saved until accept.
		this.sliderFxVolume.Value = 10;
		this.sliderMusicVolume.Value = 7;
	}
	
	void sliderFxVolume_ValueChanged (object sender, ValueChangedEventArgs e)
	{
		// The label shows the slider's own scale, while the audio manager gets the same value
		// divided by ten and rounded, so a label of 7 plays at 0.7.
		this.lbFxVolumeValue.Text = Math.Round(this.sliderFxVolume.Value,1).ToString();
		GameManager.Instance.AudioManager.setFxVolume ((float)Math.Round(this.sliderFxVolume.Value / 10, 1));
	}
	
	void sliderMusicVolume_ValueChanged (object sender, ValueChangedEventArgs e)
	{
		this.lbMusicVolumeValue.Text = Math.Round(this.sliderMusicVolume.Value,1).ToString();
		GameManager.Instance.AudioManager.setMusicVolume ((float)Math.Round(this.sliderMusicVolume.Value / 10, 1));
	}
	
	protected override void LocalizeControls ()
	{
		this.btAccept.Text = GameManager.Instance.GetLocalizedText("ACCEPT");
		this.btCancel.Text = GameManager.Instance.GetLocalizedText("CANCEL");
		this.btReset.Text = GameManager.Instance.GetLocalizedText("RESET_TO_DEFAULT");
		this.transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("AUDIO");
		this.transform.FindChild("groupFxVolume/lbFxVolume").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("FX_VOLUME");
		this.transform.FindChild("groupMusicVolume/lbMusicVolume").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("MUSIC_VOLUME");
		this.tgClosedCaptions.Text = GameManager.Instance.GetLocalizedText("CLOSED_CAPTIONS");
	}
}
