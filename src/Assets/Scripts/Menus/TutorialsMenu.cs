/*
 * A tutorials menu in which each tutorial button disables the window, stores the Complete value of
 * that tutorial's enum in GameManager.SelectedTutorial, and loads the matching tutorial. Start
 * opens the menu by itself when the game is back at the main menu after coming from tutorials with
 * SelectedTutorial at 0. Every activation also starts the main menu music.
 */
using UnityEngine;

public class TutorialsMenu : AbstractMenuClass
{
	private BitButton btTimingEventTutorial;
	private BitButton btQualifyingEventTutorial;
	
	public override void Start()
	{
		btTimingEventTutorial = transform.FindChild("btTimingEventTutorial").GetComponent<BitButton>();
		btQualifyingEventTutorial = transform.FindChild("btQualifyingEventTutorial").GetComponent<BitButton>();
		btTimingEventTutorial.MouseClick += new Bitverse.Unity.Gui.MouseClickEventHandler(this.btTimingEventTutorial_MouseClick);
		btQualifyingEventTutorial.MouseClick += new Bitverse.Unity.Gui.MouseClickEventHandler(this.btQualifyingEventTutorial_MouseClick);
		base.Start();
		// All three conditions must hold: the state is MainMenu, navigation came from Tutorials,
		// and SelectedTutorial is 0; otherwise the window waits for ActivateWindow.
		if ((GameManager.Instance.CurrentState == GameManager.GameStates.MainMenu)
		    && (GameManager.Instance.Navigation.From == GameManager.GameStates.Tutorials)
		    && (GameManager.Instance.SelectedTutorial == 0))
		{
			ActivateWindow();
		}
	}
	
	public override void ActivateWindow()
	{
		base.ActivateWindow();
		GameManager.Instance.PlayMainMenuMusic();
	}

	private void btTimingEventTutorial_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		// The window is disabled before the tutorial loads.
		window.enabled = false;
		// Both tutorial buttons store into the same int field, casting their own enum's Complete
		// value.
		GameManager.Instance.SelectedTutorial = (int)TimingTutorials.Complete;
		GameManager.Instance.LoadSinglePlayerTimingEventTutorial();
	}
	
	private void btQualifyingEventTutorial_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		window.enabled = false;
		GameManager.Instance.SelectedTutorial = (int)QualifyingTutorials.Complete;
		GameManager.Instance.LoadSinglePlayerQualifyingEventTutorial();
	}

	protected override void LocalizeControls()
	{
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("TUTORIALS");
		transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");
		transform.FindChild("btObstacleTutorials").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("OBSTACLE_TUTORIALS");
		transform.FindChild("btQualifyingEventTutorial").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("QUALIFYING_EVENT_TUTORIAL");
		transform.FindChild("btTimingEventTutorial").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("TIMING_EVENT_TUTORIAL");
		// This later assignment overwrites the earlier TUTORIALS text, so lbTitle ends up with
		// HOW_TO_PLAY.
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("HOW_TO_PLAY");
	}
}
