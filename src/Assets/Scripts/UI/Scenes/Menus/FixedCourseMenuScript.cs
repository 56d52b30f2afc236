/*
 * Start menu for the fixed course. Accept selects variation 0, records the direction for slot 0
 * from the play-backwards toggle, and loads the single-player timing event game through the game
 * manager. Both the back button and the Escape key return to the previous window. Update is
 * overridden with an empty body, so this menu skips the base class's per-frame logic.
 */
using Bitverse.Unity.Gui;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FixedCourseMenuScript : AbstractMenuClass
{
	private BitButton btAccept;
	private BitButton btBack;
	private BitToggle tgPlayBackwards;
	
	public override void Start ()
	{
		this.btAccept = this.transform.FindChild("btAccept").GetComponent<BitButton>();
		this.btBack = this.transform.FindChild("btBack").GetComponent<BitButton>();
		this.tgPlayBackwards = this.transform.FindChild("tgPlayBackwards").GetComponent<BitToggle>();
		
		this.btAccept.MouseClick += new MouseClickEventHandler(btAccept_MouseClick);
		this.btBack.MouseClick += new MouseClickEventHandler(btBack_MouseClick);
		
		base.Start();
	}
	
	public override void ActivateWindow ()
	{
		// A key handler is attached on each activation so that Escape takes the same path as the
		// back button.
		this.window.KeyPressed += delegate(object sender, KeyPressedEventArgs e) {
			
			if (e.Code == KeyCode.Escape)
			{
				this.GoToReturnWindow();
			}
		};
			
		base.ActivateWindow ();
	}
	
	protected override void Update ()
	{
		
	}
	
	private void btAccept_MouseClick (object sender, MouseEventArgs e)
	{
		GameManager.Instance.SinglePlayerSetVariation(0);
		
		// The direction goes into slot 0 of MatchMoveDirections before the game is loaded. It is
		// backward when the toggle is on and forward otherwise.
		if (tgPlayBackwards.Value)
		{
			GameManager.Instance.MatchMoveDirections[0] = MatchMoveDirections.Backward;
		}
		else
		{
			GameManager.Instance.MatchMoveDirections[0] = MatchMoveDirections.Forward;
		}
		
		GameManager.Instance.LoadSinglePlayerTimingEventGame();
	}
	
	private void btBack_MouseClick (object sender, MouseEventArgs e)
	{
		this.GoToReturnWindow();
	}
	
	private IEnumerator WaitAndLoadLevel(string level)
	{
		yield return new WaitForSeconds(0.5f); 
		Application.LoadLevel(level);
	}
	
	private IEnumerator WaitAndQuit()
	{
		yield return new WaitForSeconds(0.5f); 
		Application.Quit ();
	}
	
	protected override void LocalizeControls ()
	{
		this.btAccept.Text = GameManager.Instance.GetLocalizedText("ACCEPT");
		this.btBack.Text = GameManager.Instance.GetLocalizedText("GO_BACK");
		this.tgPlayBackwards.Text = GameManager.Instance.GetLocalizedText("PLAY_BACKWARDS");
	}
}
