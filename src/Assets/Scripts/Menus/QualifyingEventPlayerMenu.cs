/*
 * A setup screen for a two-player qualifying match whose second player is either a guest or a
 * saved profile. Profile names fill a list that btChangeProfile moves below itself and shows.
 * Picking an entry updates the Play label, hides the list and enables Play. Either play button
 * loads the chosen configuration with 2 as the second argument, disables the window and loads the
 * qualifying match with true. The finish toggle reads and writes the same GameManager field as the
 * CPU setup menu.
 */
using UnityEngine;

public class QualifyingEventPlayerMenu : AbstractMenuClass
{
	private BitToggle tgAllowFinish;
	private BitButton btPlayVsGuest;
	private BitButton btChangeProfile;
	private BitButton btPlay;
	private BitList lsProfiles;

	public override void Start()
	{
		btPlayVsGuest = transform.FindChild("btPlayVsGuest").GetComponent<BitButton>();
		btPlay = transform.FindChild("groupProfiles/btPlay").GetComponent<BitButton>();
		lsProfiles = transform.FindChild("groupProfiles/lsProfiles").GetComponent<BitList>();
		btChangeProfile = transform.FindChild("groupProfiles/btChangeProfile").GetComponent<BitButton>();
		tgAllowFinish = transform.FindChild("tgAllowFinish").GetComponent<BitToggle>();
		btPlayVsGuest.MouseClick += new Bitverse.Unity.Gui.MouseClickEventHandler(this.btPlayVsGuest_MouseClick);
		btPlay.MouseClick +=
			new Bitverse.Unity.Gui.MouseClickEventHandler(this.btPlay_MouseClick);
		tgAllowFinish.ValueChanged += new Bitverse.Unity.Gui.ValueChangedEventHandler(this.tgAllowFinish_ValueChanged);
		btChangeProfile.MouseClick +=
			new Bitverse.Unity.Gui.MouseClickEventHandler(this.btChangeProfile_MouseClick);
		lsProfiles.SelectionChanged += new Bitverse.Unity.Gui.SelectionChangedEventHandler<object>(this.lsProfiles_SelectionChanged);
		lsProfiles.FocusLost += new Bitverse.Unity.Gui.FocusEventHandler(this.lsProfiles_FocusLost);
		base.Start();
		// Play stays disabled until lsProfiles_SelectionChanged reports a selection.
		btPlay.Enabled = false;
		// Play gets only the bare localized prefix here; LocalizeControls never sets its text, and
		// a selection later appends the opponent's name.
		btPlay.Text = GameManager.Instance.GetLocalizedText("PLAY_VS");
		FillWithProfiles(lsProfiles);
	}
	
	public override void ActivateWindow()
	{
		// Play is disabled before refilling, so only a new selection event can enable it again.
		btPlay.Enabled = false;
		FillWithProfiles(lsProfiles);
		tgAllowFinish.Value = GameManager.Instance.AllowLooserFinishOnQualifying;
		base.ActivateWindow();
	}
	
	private void btPlayVsGuest_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		GameManager.Instance.LoadGameConfiguration("Guest", 2);
		window.enabled = false;
		GameManager.Instance.LoadQualifyingMatch(true);
	}


	private void btPlay_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		// Uses the first selected item, which relies on Play being enabled only after a selection.
		GameManager.Instance.LoadGameConfiguration(lsProfiles.SelectedItems[0].ToString(), 2);
		window.enabled = false;
		GameManager.Instance.LoadQualifyingMatch(true);
	}

	private void btChangeProfile_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		// Places the list under the button at the same X, with Y at the button's top plus 1.25
		// button heights; for example, a button at Y 100 with height 40 puts the list at Y 150.
		lsProfiles.Location = new Bitverse.Unity.Gui.Point(btChangeProfile.Location.X, btChangeProfile.Location.Y + btChangeProfile.Position.height*1.25f);
		lsProfiles.Visible = true;
	}

	private void lsProfiles_SelectionChanged(object sender, Bitverse.Unity.Gui.SelectionChangedEventArgs<object> e)
	{
		if (e.Selection.Length > 0)
		{
			btPlay.Text = GameManager.Instance.GetLocalizedText("PLAY_VS");
			btPlay.Text += " " + e.Selection[0];
			// Picking an entry closes the drop-down list.
			lsProfiles.Visible = false;
			btPlay.Enabled = true;
		}
	}

	private void lsProfiles_FocusLost(object sender, Bitverse.Unity.Gui.FocusEventArgs e)
	{
		(sender as BitList).Visible = false;
	}
	
	private void tgAllowFinish_ValueChanged(object sender, Bitverse.Unity.Gui.ValueChangedEventArgs e)
	{
		GameManager.Instance.AllowLooserFinishOnQualifying = tgAllowFinish.Value;
	}

	private void FillWithProfiles(BitList ls)
	{
		
		ls.Model.Clear();
		string[] dirs = GameManager.Instance.DirProfiles();
		for (int i = 0; i < dirs.Length; i++)
		{
			
			if(dirs[i] != "Guest")
			{
				ls.Model.Add(dirs[i]);
			}
		}
		// Unlike the profile-selection menu, filling changes no visibility here, because the list
		// is shown and hidden by the button and the handlers.
		if(ls.Model.Count > 0)
		{
			ls.ClearSelection();
			ls.SelectItem(ls.Model[0]);
		}
		
	}

	#region LOCALIZATION
	protected override void LocalizeControls()
	{
		btChangeProfile.Text = GameManager.Instance.GetLocalizedText("SELECT_OPPONENT");
		btPlayVsGuest.Text = GameManager.Instance.GetLocalizedText("PLAY_VS_GUEST");
		transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("QUALIFYING_MATCH_PLAYER");
		tgAllowFinish.Text = GameManager.Instance.GetLocalizedText("QUALIFYING_CONTINUE_PLAYING");
	}
	#endregion
}
