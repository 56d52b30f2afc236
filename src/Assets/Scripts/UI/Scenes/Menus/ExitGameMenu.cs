/*
 * Exit confirmation window. Accept starts a coroutine that waits half a second and then quits the
 * application. Only the accept button gets a handler here; the cancel button only receives its
 * localized label.
 */
using Bitverse.Unity.Gui;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExitGameMenu : AbstractMenuClass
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
	
	private void btAccept_MouseClick (object sender, MouseEventArgs e)
	{
		StartCoroutine(WaitAndQuit());
	}
	
	private IEnumerator WaitAndQuit()
	{
		// WaitForSeconds counts scaled game time, so the quit comes half a second of game time
		// after the click.
		yield return new WaitForSeconds(0.5f); 
		Application.Quit ();
	}
	
	protected override void LocalizeControls ()
	{
		this.btAccept.Text = GameManager.Instance.GetLocalizedText ("ACCEPT");
		this.transform.FindChild("btCancel").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText ("CANCEL");
		this.lbMsg.Text = GameManager.Instance.GetLocalizedText ("SURE_TO_EXIT");
	}
}
