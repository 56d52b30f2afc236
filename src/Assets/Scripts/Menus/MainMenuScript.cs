/*
 * Runs the main menu window: it labels its five buttons in the current language and starts the
 * main menu music whenever the window is activated.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class MainMenuScript : AbstractMenuClass
{

	// Use this for initialization
	public override void Start ()
	{		
		base.Start();

		// Opens by itself only in the MainMenu state and when not arriving from Tutorials.
		// ObstacleTutorialsMenu requires arriving from Tutorials, so the two never both activate
		// themselves.
		if(GameManager.Instance.CurrentState == GameManager.GameStates.MainMenu && GameManager.Instance.Navigation.From != GameManager.GameStates.Tutorials)
			ActivateWindow();
	}
	
	public override void ActivateWindow()
	{
		base.ActivateWindow();
		
		GameManager.Instance.PlayMainMenuMusic();
	}
	
	protected override void LocalizeControls ()
	{
		transform.FindChild("btExit").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("EXIT");
		transform.FindChild("btOptions").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("OPTIONS");
		transform.FindChild("btPlay").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("PLAY");
		transform.FindChild("btChangeProfile").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("CHANGE_PROFILE");
		transform.FindChild("btCredits").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("CREDITS");
	}
}
