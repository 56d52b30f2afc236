/*
 * Controls the split-screen overlay: a cpuScreenShadow picture, a split bar and two player name
 * plates, all found as named children in Start. HideAll turns every piece off; ShowScreenSplitBar
 * shows the bar and both plates, and the shadow is shown on its own.
 */
using UnityEngine;

public class ScreenSeparatorScript : MonoBehaviour {

	//Controles.
	private BitPicture		cpuScreenShadow;
	private BitPicture		screenSplitBar;
	private BitPicture		player1NameBg;
	private BitPicture 		player2NameBg;
	private BitLabel		lbPlayer1;
	private BitLabel		lbPlayer2;

	private	void Start () {
	
		cpuScreenShadow	= transform.FindChild("cpuScreenShadow").GetComponent<BitPicture>();
		screenSplitBar	= transform.FindChild("screenSplitBar").GetComponent<BitPicture>();
		player1NameBg	= transform.FindChild("player1NameBg").GetComponent<BitPicture>();
		player2NameBg	= transform.FindChild("player2NameBg").GetComponent<BitPicture>();
		lbPlayer1	= transform.FindChild("lbPlayer1").GetComponent<BitLabel>();
		lbPlayer2	= transform.FindChild("lbPlayer2").GetComponent<BitLabel>();
		
		localize();
		
	}
	
	public void HideAll(){
		cpuScreenShadow.Visible = false;
		screenSplitBar.Visible	= false;
		player1NameBg.Visible	= false;
		player2NameBg.Visible	= false;
		lbPlayer1.Visible			= false;
		lbPlayer2.Visible			= false;
	}
	
	public void ShowCpuScreenShadow(){
		cpuScreenShadow.Visible	= true;
	}
	
	public void ShowScreenSplitBar(){
		screenSplitBar.Visible	= true;
		player1NameBg.Visible	= true;
		player2NameBg.Visible	= true;
		lbPlayer1.Visible			= true;
		lbPlayer2.Visible			= true;
	}
	
	private void localize(){
		// Each plate reads the localized PLAYER text followed by " 1" or " 2"; this runs once in
		// Start, so the labels are set before any show call.
		lbPlayer1.Text = GameManager.Instance.GetLocalizedText("PLAYER") + " 1";
		lbPlayer2.Text = GameManager.Instance.GetLocalizedText("PLAYER") + " 2";
	}
	
}
