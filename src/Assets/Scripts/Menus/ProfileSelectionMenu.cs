/*
 * A profile-selection menu where the player picks a saved profile, plays as guest or starts a new
 * profile. Start finds the child controls by name, attaches click and selection handlers, and
 * fills the list with GameManager's profile names, leaving out "Guest". Choosing a profile or
 * guest stores that name in GameManager.ConfigurationFile, loads that configuration with 1 as the
 * second argument, and navigates to the MainMenuScript menu. The New Profile button flags the
 * WheelchairMenu and navigates there instead.
 */
using UnityEngine;
using System.Collections;

public class ProfileSelectionMenu : AbstractMenuClass
{
	private BitButton btPlayProfile;
	private BitButton btGuest;
	private BitList lsProfiles;
	private BitButton btNewProfile;
	private BitLabel lbNotFound;

	public override void Start()
	{
		btGuest = transform.FindChild("btGuest").GetComponent<BitButton>();
		btNewProfile = transform.FindChild("btNewProfile").GetComponent<BitButton>();
		btPlayProfile = transform.FindChild("btPlayProfile").GetComponent<BitButton>();
		lsProfiles = transform.FindChild("lsProfiles").GetComponent<BitList>();
		lbNotFound = transform.FindChild("lbNotFound").GetComponent<BitLabel>();
		btGuest.MouseClick += new Bitverse.Unity.Gui.MouseClickEventHandler(this.btGuest_MouseClick);
		btNewProfile.MouseClick += new Bitverse.Unity.Gui.MouseClickEventHandler(this.btNewProfile_MouseClick);
		btPlayProfile.MouseClick += new Bitverse.Unity.Gui.MouseClickEventHandler(this.btPlayProfile_MouseClick);
		lsProfiles.SelectionChanged += new Bitverse.Unity.Gui.SelectionChangedEventHandler<object>(this.lsProfiles_SelectionChanged);
		base.Start();
		// Play starts disabled and is enabled only by lsProfiles_SelectionChanged once a non-empty
		// selection is reported.
		btPlayProfile.Enabled = false;
		FillWithProfiles(lsProfiles);
		// The window opens itself on Start only in the profile-selection state; in other states it
		// waits for ActivateWindow to be called.
		if (GameManager.Instance.CurrentState == GameManager.GameStates.MainMenuProfileSelection)
		{
			ActivateWindow();
		}
	}

	public override void ActivateWindow()
	{
		// Play is disabled before refilling, so it turns on again only through a fresh selection
		// event.
		btPlayProfile.Enabled = false;
		base.ActivateWindow();
		// The list is refilled on every activation, so it shows the profiles that exist now.
		FillWithProfiles(lsProfiles);
		GameManager.Instance.PlayMainMenuMusic();
	}

	private void btPlayProfile_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		// Reads the first selected item, which relies on Play being enabled only after a selection
		// was reported.
		GameManager.Instance.ConfigurationFile = lsProfiles.SelectedItems[0].ToString();
		GameManager.Instance.LoadGameConfiguration(GameManager.Instance.ConfigurationFile, 1);
		NavigateTo(FindObjectOfType(typeof(MainMenuScript)) as AbstractMenuClass);
	}

	private void btGuest_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		GameManager.Instance.ConfigurationFile = "Guest";
		GameManager.Instance.LoadGameConfiguration(GameManager.Instance.ConfigurationFile, 1);
		NavigateTo(FindObjectOfType(typeof(MainMenuScript)) as AbstractMenuClass);
	}


	private void btNewProfile_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		(FindObjectOfType(typeof(WheelchairMenu)) as WheelchairMenu).NewProfile = true;
		// The NewProfile flag is set on the scene's WheelchairMenu before navigating to it.
		NavigateTo(FindObjectOfType(typeof(WheelchairMenu)) as AbstractMenuClass);
	}

	private void lsProfiles_SelectionChanged(object sender, Bitverse.Unity.Gui.SelectionChangedEventArgs<object> e)
	{
		if (e.Selection.Length > 0)
		{
			btPlayProfile.Text = GameManager.Instance.GetLocalizedText("PLAY_AS");
			btPlayProfile.Text += " " + e.Selection[0];
			btPlayProfile.Enabled = true;
		}
	}

	IEnumerator WaitAndQuit()
	{
		yield return new WaitForSeconds(0.5f);
		Application.Quit();
	}

	#region Fill Lists
	
	private void FillWithProfiles(BitList ls)
	{
		
		ls.Model.Clear();
		string[] dirs = GameManager.Instance.DirProfiles();
		for (int i = 0; i < dirs.Length; i++)
		{
			// Guest is left out because it has its own button.
			if(dirs[i] != "Guest")
			{
				ls.Model.Add(dirs[i]);
			}
			
		}
		// When profiles exist, the first is preselected, the list and Play are shown and the
		// not-found label is hidden; an empty list leaves all these visibility flags as they were.
		if (ls.Model.Count > 0)
		{
			ls.ClearSelection();
			ls.SelectItem(ls.Model[0]);
			ls.Visible = true;
			btPlayProfile.Visible = true;
			lbNotFound.Visible = false;
		}
	}
	#endregion
	
	protected override void LocalizeControls()
	{
		btPlayProfile.Text = GameManager.Instance.GetLocalizedText("PLAY_AS");
		btGuest.Text = GameManager.Instance.GetLocalizedText("PLAY_AS_GUEST");
		btNewProfile.Text = GameManager.Instance.GetLocalizedText("NEW_PROFILE");
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("SELECT_PROFILE");
		lbNotFound.Text = GameManager.Instance.GetLocalizedText("NO_PROFILES_FOUND");
	}
}
