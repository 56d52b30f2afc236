/*
 * Edits the player's wheelchair and character profile on a working copy, tempProfile, while a
 * preview camera, path animations and one competitor model show the current choice. ActivateWindow
 * builds the copy: a fresh one for a new profile, otherwise a clone of the saved one. It then sets
 * the toggles from the copy and shows the matching competitor. Each toggle handler writes its
 * choice back into tempProfile and re-picks the competitor, and the division toggles also force
 * and lock the wheelchair options. Accept writes the copy and the play direction into the game
 * configuration and saves; Cancel discards the copy. Both then navigate to a menu chosen by
 * NewProfile.
 */
using System;
using Bitverse.Unity.Gui;
using UnityEngine;

public class WheelchairMenu : AbstractMenuClass
{
	public Camera PreviewCamera;

	/// <summary>
	/// Started when the menu opens and stopped when it closes; every entry must be set, because
	/// neither loop skips nulls.
	/// </summary>
	public TrajectoryPathAnimation[] WheelchairPreviewAnimations;

	/// <summary>
	/// Preview models indexed by sex, then wheelchair type, as computed in changeCompetitor; this
	/// menu activates them one at a time.
	/// </summary>
	public GameObject[] Competitors;

	/// <summary>
	/// Index into Competitors of the model now shown, or -1 when none is shown, so the first
	/// changeCompetitor call has nothing to hide.
	/// </summary>
	private int currentCompetitorIndex;

	/// <summary>
	/// Working copy edited by the toggles; it reaches the game configuration only in
	/// btAccept_MouseClick.
	/// </summary>
	private WheelchairProfile tempProfile;

	private BitButton btAccept;

	private BitButton btCancel;

	private BitTextField txtName;

	private BitToggle tgMan;

	private BitToggle tgWoman;

	private BitToggle tgD1;

	private BitToggle tgD2;

	private BitToggle tgD3;

	private BitToggle tgD4;

	private BitToggle tgD5;

	private BitToggle tgElectricWheelchair;

	private BitToggle tgManualWheelchair;

	private BitToggle tgRearWheelDrive;

	private BitToggle tgFrontWheelDrive;

	private BitToggle tgHandDriven;

	private BitToggle tgFootDriven;

	private BitToggle tgPlayBackwards;

	/// <summary>
	/// Chooses between creating a profile and editing the current one; Accept and Cancel both reset
	/// it to false.
	/// </summary>
	[HideInInspector]
	public bool NewProfile;

	public override void Start()
	{
		// Controls are found by child path, so these names must match the menu hierarchy in the
		// scene.
		this.btAccept = base.transform.FindChild("btAccept").GetComponent<BitButton>();
		this.btCancel = base.transform.FindChild("btCancel").GetComponent<BitButton>();
		this.txtName = base.transform.FindChild("groupName/txtName").GetComponent<BitTextField>();
		this.tgMan = base.transform.FindChild("groupSex/tgMan").GetComponent<BitToggle>();
		this.tgWoman = base.transform.FindChild("groupSex/tgWoman").GetComponent<BitToggle>();
		this.tgD1 = base.transform.FindChild("groupDivision/tgD1").GetComponent<BitToggle>();
		this.tgD2 = base.transform.FindChild("groupDivision/tgD2").GetComponent<BitToggle>();
		this.tgD3 = base.transform.FindChild("groupDivision/tgD3").GetComponent<BitToggle>();
		this.tgD4 = base.transform.FindChild("groupDivision/tgD4").GetComponent<BitToggle>();
		this.tgD5 = base.transform.FindChild("groupDivision/tgD5").GetComponent<BitToggle>();
		this.tgElectricWheelchair = base.transform.FindChild("groupWheelchair/tgElectricWheelchair").GetComponent<BitToggle>();
		this.tgManualWheelchair = base.transform.FindChild("groupWheelchair/tgManualWheelchair").GetComponent<BitToggle>();
		this.tgRearWheelDrive = base.transform.FindChild("groupWheelchair/tgRearWheelDrive").GetComponent<BitToggle>();
		this.tgFrontWheelDrive = base.transform.FindChild("groupWheelchair/tgFrontWheelDrive").GetComponent<BitToggle>();
		this.tgHandDriven = base.transform.FindChild("groupWheelchair/tgHandDriven").GetComponent<BitToggle>();
		this.tgFootDriven = base.transform.FindChild("groupWheelchair/tgFootDriven").GetComponent<BitToggle>();
		this.tgPlayBackwards = base.transform.FindChild("tgPlayBackwards").GetComponent<BitToggle>();
		this.btAccept.MouseClick += this.btAccept_MouseClick;
		this.btCancel.MouseClick += this.btCancel_MouseClick;
		this.tgMan.ValueChanged += this.tgMan_ValueChanged;
		this.tgWoman.ValueChanged += this.tgWoman_ValueChanged;
		this.tgElectricWheelchair.ValueChanged += this.tgElectricWheelchair_ValueChanged;
		this.tgManualWheelchair.ValueChanged += this.tgManualWheelchair_ValueChanged;
		this.tgRearWheelDrive.ValueChanged += this.tgRearWheelDrive_ValueChanged;
		this.tgFrontWheelDrive.ValueChanged += this.tgFrontWheelDrive_ValueChanged;
		this.tgHandDriven.ValueChanged += this.tgHandDriven_ValueChanged;
		this.tgFootDriven.ValueChanged += this.tgFootDriven_ValueChanged;
		// All five division toggles share one handler, which reads every toggle rather than the
		// sender.
		this.tgD1.ValueChanged += this.tgDivision_ValueChanged;
		this.tgD2.ValueChanged += this.tgDivision_ValueChanged;
		this.tgD3.ValueChanged += this.tgDivision_ValueChanged;
		this.tgD4.ValueChanged += this.tgDivision_ValueChanged;
		this.tgD5.ValueChanged += this.tgDivision_ValueChanged;
		base.Start();
	}

	public override void ActivateWindow()
	{
		// A new profile starts from WheelchairProfile's defaults, with a localized placeholder
		// name and forward play.
		if (this.NewProfile)
		{
			Debug.Log("New Profile");
			this.tempProfile = new WheelchairProfile();
			this.tempProfile.Name = GameManager.Instance.GetLocalizedText("NEW");
			this.tgPlayBackwards.Value = false;
		}
		else
		{
			// Cloning keeps edits out of the saved profile until Accept, so Cancel needs no undo.
			this.tempProfile = (GameManager.Instance.GameConfiguration.PlayerProfile.Clone() as WheelchairProfile);
			if (GameManager.Instance.GameConfiguration.MatchMoveDirection == MatchMoveDirections.Backward)
			{
				this.tgPlayBackwards.Value = true;
			}
			else
			{
				this.tgPlayBackwards.Value = false;
			}
		}
		// An existing guest profile can't be renamed: the name field is hidden and a guest label
		// is shown, and Accept then leaves the name unchanged.
		if (!this.NewProfile && GameManager.Instance.ConfigurationFile == "Guest")
		{
			base.transform.FindChild("groupName/lbGuest").GetComponent<BitLabel>().Visible = true;
			this.txtName.Visible = false;
		}
		else
		{
			base.transform.FindChild("groupName/lbGuest").GetComponent<BitLabel>().Visible = false;
			this.txtName.Visible = true;
			this.txtName.Text = this.tempProfile.Name;
		}
		// Only the toggle matching each profile value is set to true here; this method doesn't
		// touch the other toggle of each pair.
		switch (this.tempProfile.Sex)
		{
		case CompetitorGenre.Male:
			this.tgMan.Value = true;
			break;
		case CompetitorGenre.Female:
			this.tgWoman.Value = true;
			break;
		}
		switch (this.tempProfile.Division)
		{
		case Divisions.D1:
			this.tgD1.Value = true;
			break;
		case Divisions.D2:
			this.tgD2.Value = true;
			break;
		case Divisions.D3:
			this.tgD3.Value = true;
			break;
		case Divisions.D4:
			this.tgD4.Value = true;
			break;
		case Divisions.D5:
			this.tgD5.Value = true;
			break;
		}
		if (this.tempProfile.WheelchairType == WheelchairTypes.Electric)
		{
			this.tgElectricWheelchair.Value = true;
		}
		else
		{
			this.tgManualWheelchair.Value = true;
		}
		if (this.tempProfile.WheelchairRotationPivot == WheelchairRotationPivot.RearPivot)
		{
			this.tgRearWheelDrive.Value = true;
		}
		else
		{
			this.tgFrontWheelDrive.Value = true;
		}
		if (this.tempProfile.WheelchairManualDriveType == WheelchairManualDriveType.Hand)
		{
			this.tgHandDriven.Value = true;
		}
		else
		{
			this.tgFootDriven.Value = true;
		}
		// A missing Unity object tests false, so the menu still opens when no preview camera is
		// assigned.
		if (this.PreviewCamera)
		{
			this.PreviewCamera.enabled = true;
		}
		for (int i = 0; i < this.WheelchairPreviewAnimations.Length; i++)
		{
			this.WheelchairPreviewAnimations[i].Play();
		}
		// Resetting to -1 makes changeCompetitor show a model without hiding one, which matches
		// DeactivateWindow leaving every model hidden.
		this.currentCompetitorIndex = -1;
		this.changeCompetitor();
		base.ActivateWindow();
	}

	private void changeCompetitor()
	{
		// The index is sex times the number of wheelchair-type names, plus the type, so models are
		// grouped by sex. For example, if WheelchairTypes had two names, Sex 1 with type 0 would
		// give index 2. Division, pivot and drive type don't affect the index, so calls from their
		// handlers leave the shown model as it is.
		int competitorIndex = (int)this.tempProfile.Sex * Enum.GetNames(typeof(WheelchairTypes)).Length + (int)this.tempProfile.WheelchairType;
		if (competitorIndex != this.currentCompetitorIndex)
		{
			// Skipped on the first call after activation, when the index is -1 and no model is
			// shown.
			if (this.currentCompetitorIndex >= 0)
			{
				this.Competitors[this.currentCompetitorIndex].SetActiveRecursively(false);
			}
			this.currentCompetitorIndex = competitorIndex;
			this.Competitors[this.currentCompetitorIndex].SetActiveRecursively(true);
		}
	}

	private void btAccept_MouseClick(object sender, MouseEventArgs e)
	{
		// A new profile gets a fresh configuration in slot 0 and takes the typed name as its
		// configuration file, before the profile is stored below.
		if (this.NewProfile)
		{
			GameManager.Instance.GameConfigurations[0] = new GameConfiguration();
			GameManager.Instance.ConfigurationFile = this.txtName.Text;
		}
		// A hidden name field marks the guest case, where the existing name is kept.
		if (this.txtName.Visible)
		{
			this.tempProfile.Name = this.txtName.Text;
		}
		GameManager.Instance.GameConfiguration.PlayerProfile = this.tempProfile;
		// The play-backwards toggle is stored as the match move direction, the reverse of how
		// ActivateWindow read it.
		if (this.tgPlayBackwards.Value)
		{
			GameManager.Instance.GameConfiguration.MatchMoveDirection = MatchMoveDirections.Backward;
		}
		else
		{
			GameManager.Instance.GameConfiguration.MatchMoveDirection = MatchMoveDirections.Forward;
		}
		// Saved only after both the profile and the direction are set, so a single save holds
		// both.
		GameManager.Instance.SaveGameConfiguration();
		// After a profile is created the flow continues to the main menu; after an edit it returns
		// to options.
		if (this.NewProfile)
		{
			this.NewProfile = false;
			// FindObjectOfType searches the loaded scene, so the target menu must exist there;
			// otherwise null is passed to NavigateTo.
			base.NavigateTo(UnityEngine.Object.FindObjectOfType(typeof(MainMenuScript)) as AbstractMenuClass);
		}
		else
		{
			base.NavigateTo(UnityEngine.Object.FindObjectOfType(typeof(OptionsMenu)) as AbstractMenuClass);
		}
	}

	private void btCancel_MouseClick(object sender, MouseEventArgs e)
	{
		// Nothing in tempProfile is kept. A cancelled new profile goes back to profile selection,
		// and a cancelled edit goes back to options.
		if (this.NewProfile)
		{
			this.NewProfile = false;
			base.NavigateTo(UnityEngine.Object.FindObjectOfType(typeof(ProfileSelectionMenu)) as AbstractMenuClass);
		}
		else
		{
			base.NavigateTo(UnityEngine.Object.FindObjectOfType(typeof(OptionsMenu)) as AbstractMenuClass);
		}
	}

	/// <summary>
	/// Undoes the previews started in ActivateWindow: animations are stopped, every model is hidden
	/// and the camera is turned off.
	/// </summary>
	public override void DeactivateWindow()
	{
		for (int i = 0; i < this.WheelchairPreviewAnimations.Length; i++)
		{
			this.WheelchairPreviewAnimations[i].Stop();
		}
		for (int i = 0; i < this.Competitors.Length; i++)
		{
			this.Competitors[i].SetActiveRecursively(false);
		}
		if (this.PreviewCamera)
		{
			this.PreviewCamera.enabled = false;
		}
		base.DeactivateWindow();
	}

	private void tgMan_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		// Each toggle of a pair writes both outcomes, so switching either one on or off sets the
		// profile field to match the pair.
		if ((bool)e.Value)
		{
			this.tempProfile.Sex = CompetitorGenre.Male;
		}
		else
		{
			this.tempProfile.Sex = CompetitorGenre.Female;
		}
		this.changeCompetitor();
	}

	private void tgWoman_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if ((bool)e.Value)
		{
			this.tempProfile.Sex = CompetitorGenre.Female;
		}
		else
		{
			this.tempProfile.Sex = CompetitorGenre.Male;
		}
		this.changeCompetitor();
	}

	private void tgElectricWheelchair_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if ((bool)e.Value)
		{
			this.tempProfile.WheelchairType = WheelchairTypes.Electric;
		}
		else
		{
			this.tempProfile.WheelchairType = WheelchairTypes.Manual;
		}
		this.changeCompetitor();
	}

	private void tgManualWheelchair_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if ((bool)e.Value)
		{
			this.tempProfile.WheelchairType = WheelchairTypes.Manual;
		}
		else
		{
			this.tempProfile.WheelchairType = WheelchairTypes.Electric;
		}
		this.changeCompetitor();
	}

	private void tgRearWheelDrive_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if ((bool)e.Value)
		{
			this.tempProfile.WheelchairRotationPivot = WheelchairRotationPivot.RearPivot;
		}
		else
		{
			this.tempProfile.WheelchairRotationPivot = WheelchairRotationPivot.FrontPivot;
		}
		this.changeCompetitor();
	}

	private void tgFrontWheelDrive_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if ((bool)e.Value)
		{
			this.tempProfile.WheelchairRotationPivot = WheelchairRotationPivot.FrontPivot;
		}
		else
		{
			this.tempProfile.WheelchairRotationPivot = WheelchairRotationPivot.RearPivot;
		}
		this.changeCompetitor();
	}

	private void tgHandDriven_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if ((bool)e.Value)
		{
			this.tempProfile.WheelchairManualDriveType = WheelchairManualDriveType.Hand;
		}
		else
		{
			this.tempProfile.WheelchairManualDriveType = WheelchairManualDriveType.Foot;
		}
		this.changeCompetitor();
	}

	private void tgFootDriven_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if ((bool)e.Value)
		{
			this.tempProfile.WheelchairManualDriveType = WheelchairManualDriveType.Foot;
		}
		else
		{
			this.tempProfile.WheelchairManualDriveType = WheelchairManualDriveType.Hand;
		}
		this.changeCompetitor();
	}

	/// <summary>
	/// Toggles are checked in the order D1, D3, then D2/D4/D5, so if several are on, the first
	/// match wins; if none is on, only the competitor is refreshed.
	/// </summary>
	private void tgDivision_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		// D1 forces an electric wheelchair: manual and both drive-type toggles are locked, while
		// the pivot toggles stay open.
		if (this.tgD1.Value)
		{
			this.tempProfile.Division = Divisions.D1;
			this.tgElectricWheelchair.Enabled = true;
			this.tgElectricWheelchair.Value = true;
			this.tgRearWheelDrive.Enabled = true;
			this.tgFrontWheelDrive.Enabled = true;
			this.tgManualWheelchair.Value = false;
			this.tgManualWheelchair.Enabled = false;
			this.tgHandDriven.Enabled = false;
			this.tgFootDriven.Enabled = false;
		}
		else if (this.tgD3.Value)
		{
			// D3 forces a manual, foot-driven wheelchair and locks electric, both pivot toggles
			// and hand drive.
			this.tempProfile.Division = Divisions.D3;
			this.tgElectricWheelchair.Enabled = false;
			this.tgElectricWheelchair.Value = false;
			this.tgRearWheelDrive.Enabled = false;
			this.tgFrontWheelDrive.Enabled = false;
			this.tgManualWheelchair.Value = true;
			this.tgManualWheelchair.Enabled = true;
			this.tgFootDriven.Enabled = true;
			this.tgFootDriven.Value = true;
			this.tgHandDriven.Enabled = false;
			this.tgHandDriven.Value = false;
		}
		else if (this.tgD2.Value || this.tgD4.Value || this.tgD5.Value)
		{
			// D2, D4 and D5 share one rule: a manual wheelchair with the pivot toggles locked and
			// either drive type allowed.
			if (this.tgD2.Value)
			{
				this.tempProfile.Division = Divisions.D2;
			}
			else if (this.tgD4.Value)
			{
				this.tempProfile.Division = Divisions.D4;
			}
			else
			{
				this.tempProfile.Division = Divisions.D5;
			}
			this.tgElectricWheelchair.Enabled = false;
			this.tgElectricWheelchair.Value = false;
			this.tgRearWheelDrive.Enabled = false;
			this.tgFrontWheelDrive.Enabled = false;
			this.tgManualWheelchair.Value = true;
			this.tgManualWheelchair.Enabled = true;
			this.tgFootDriven.Enabled = true;
			this.tgHandDriven.Enabled = true;
		}
		this.changeCompetitor();
	}

	/// <summary>
	/// Labels that have no field are looked up by child path on every call.
	/// </summary>
	protected override void LocalizeControls()
	{
		this.btAccept.Text = GameManager.Instance.GetLocalizedText("ACCEPT");
		this.btCancel.Text = GameManager.Instance.GetLocalizedText("CANCEL");
		base.transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("WHEELCHAIR_AND_CHARACTER");
		base.transform.FindChild("groupName/lbName").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("NAME_LABEL");
		base.transform.FindChild("groupName/lbGuest").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("GUEST");
		base.transform.FindChild("groupSex/tgMan").GetComponent<BitToggle>().Text = GameManager.Instance.GetLocalizedText("MAN");
		base.transform.FindChild("groupSex/tgWoman").GetComponent<BitToggle>().Text = GameManager.Instance.GetLocalizedText("WOMAN");
		base.transform.FindChild("groupDivision/lbDivision").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("DIVISION");
		base.transform.FindChild("groupWheelchair/lbWheelchairType").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("WHEELCHAIR_TYPE");
		base.transform.FindChild("groupWheelchair/tgElectricWheelchair").GetComponent<BitToggle>().Text = GameManager.Instance.GetLocalizedText("ELECTRIC_WHEELCHAIR");
		base.transform.FindChild("groupWheelchair/tgFootDriven").GetComponent<BitToggle>().Text = GameManager.Instance.GetLocalizedText("FOOT_DRIVEN");
		base.transform.FindChild("groupWheelchair/tgFrontWheelDrive").GetComponent<BitToggle>().Text = GameManager.Instance.GetLocalizedText("FRONT_WHEEL_DRIVE");
		base.transform.FindChild("groupWheelchair/tgHandDriven").GetComponent<BitToggle>().Text = GameManager.Instance.GetLocalizedText("HAND_DRIVEN");
		base.transform.FindChild("groupWheelchair/tgManualWheelchair").GetComponent<BitToggle>().Text = GameManager.Instance.GetLocalizedText("MANUAL_WHEELCHAIR");
		base.transform.FindChild("groupWheelchair/tgRearWheelDrive").GetComponent<BitToggle>().Text = GameManager.Instance.GetLocalizedText("REAR_WHEEL_DRIVE");
		this.tgPlayBackwards.Text = GameManager.Instance.GetLocalizedText("PLAY_BACKWARDS");
	}
}
