/*
 * Confirmation window for deleting the current profile. Activation appends the profile name to the
 * confirmation message, using the localized guest label for the profile named Guest. Accept
 * deletes the profile file through the game manager and then returns to the previous window.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class DeleteProfileMenu : AbstractMenuClass
{
	private BitButton btAccept;
	private BitLabel lbMsg;
	
	public override void Start ()
	{
		this.btAccept = this.transform.FindChild("btAccept").GetComponent<BitButton>();
		this.lbMsg = this.transform.FindChild("lbMsg").GetComponent<BitLabel>();
		
		this.btAccept.MouseClick += new MouseClickEventHandler(btAccept_MouseClick);
		
		base.Start();
	}
	
	public override void ActivateWindow ()
	{
		// The base activation runs before the name is appended, and the name is added to whatever
		// text lbMsg holds at that point.
		base.ActivateWindow ();
		
		// The literal name "Guest" is shown through its localized label rather than raw. Either
		// way, a space comes before the name and a question mark after it.
		if (GameManager.Instance.GameConfiguration.Name == "Guest")
			this.lbMsg.Text += " " + GameManager.Instance.GetLocalizedText("GUEST") + "?";
		else
			this.lbMsg.Text += " " + GameManager.Instance.GameConfiguration.Name + "?";
	}
	
	private void btAccept_MouseClick (object sender, MouseEventArgs e)
	{
		GameManager.Instance.DeleteActualProfileFile();
		this.GoToReturnWindow ();
	}
	
	protected override void LocalizeControls ()
	{
		this.transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText ("DELETE_ACTUAL_PROFILE");
		this.btAccept.Text = GameManager.Instance.GetLocalizedText ("ACCEPT");
		this.transform.FindChild("btCancel").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText ("CANCEL");
		this.lbMsg.Text = GameManager.Instance.GetLocalizedText ("DELETE_PROFILE_CONFIRMATION");
	}
}
