/*
 * Lists the obstacle tutorials and launches the one the player clicks. Start caches nine buttons,
 * hooks each click to its own handler and, after base setup, reopens this window when the game
 * comes back to the main menu from a selected tutorial. Each handler disables the window, stores
 * the chosen tutorial as an int in GameManager.SelectedTutorial and calls a loader. Eight handlers
 * use TimingTutorials values with the timing-event loader, and the zig-zag button uses
 * QualifyingTutorials with the qualifying-event loader. LocalizeControls sets the title, the back
 * button and every tutorial label from localized text.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class ObstacleTutorialsMenu : AbstractMenuClass
{
	/// <summary>
	/// Cached once in Start so the click handlers can be attached; LocalizeControls finds the same
	/// children again by name.
	/// </summary>
	private BitButton bt180Square;
	private BitButton bt360Square;
	private BitButton btCircledCylinder;
	private BitButton btEightFigure;
	private BitButton btPlatform;
	private BitButton btReverseGate;
	private BitButton btStart;
	private BitButton btFinish;
	private BitButton btZigZag;
	
	public override void Start ()
	{		
		bt180Square =  transform.FindChild("bt180Square").GetComponent<BitButton>();
		bt360Square =  transform.FindChild("bt360Square").GetComponent<BitButton>();
		btCircledCylinder =  transform.FindChild("btCircledCylinder").GetComponent<BitButton>();
		btEightFigure =  transform.FindChild("btEightFigure").GetComponent<BitButton>();
		btPlatform =  transform.FindChild("btPlatform").GetComponent<BitButton>();
		btReverseGate =  transform.FindChild("btReverseGate").GetComponent<BitButton>();
		btStart =  transform.FindChild("btStart").GetComponent<BitButton>();
		btFinish =  transform.FindChild("btFinish").GetComponent<BitButton>();
		btZigZag =  transform.FindChild("btZigZag").GetComponent<BitButton>();
	
		bt180Square.MouseClick += new MouseClickEventHandler(bt180Square_MouseClick);
		bt360Square.MouseClick += new MouseClickEventHandler(bt360Square_MouseClick);
		btCircledCylinder.MouseClick += new MouseClickEventHandler(btCircledCylinder_MouseClick);
		btEightFigure.MouseClick += new MouseClickEventHandler(btEightFigure_MouseClick);
		btPlatform.MouseClick += new MouseClickEventHandler(btPlatform_MouseClick);
		btReverseGate.MouseClick += new MouseClickEventHandler(btReverseGate_MouseClick);
		btStart.MouseClick += new MouseClickEventHandler(btStart_MouseClick);
		btFinish.MouseClick += new MouseClickEventHandler(btFinish_MouseClick);
		btZigZag.MouseClick += new MouseClickEventHandler(btZigZag_MouseClick);
		
		base.Start();
		
		// Reopens this list only when returning to the main menu from Tutorials with a tutorial
		// still stored in SelectedTutorial, the field the click handlers set. MainMenuScript
		// excludes this case, so only this window shows.
		if(GameManager.Instance.CurrentState == GameManager.GameStates.MainMenu && GameManager.Instance.Navigation.From == GameManager.GameStates.Tutorials && GameManager.Instance.SelectedTutorial != 0)
			ActivateWindow();
	}
	
	/// <summary>
	/// Restarts the main menu music, as MainMenuScript does, since this window can be the first one
	/// shown after leaving a tutorial.
	/// </summary>
	public override void ActivateWindow()
	{
		base.ActivateWindow();
		
		GameManager.Instance.PlayMainMenuMusic();
	}

    #region Events
	
	private void bt180Square_MouseClick(object sender, MouseEventArgs e)
	{
		// The window is turned off before the tutorial loads. The stored number is what Start
		// later reads to decide whether to reopen this list.
		window.enabled = false;
		GameManager.Instance.SelectedTutorial = (int)TimingTutorials.Square180;
		GameManager.Instance.LoadSinglePlayerTimingEventTutorial();
	}
	
	private void bt360Square_MouseClick(object sender, MouseEventArgs e)
	{
		window.enabled = false;
		GameManager.Instance.SelectedTutorial = (int)TimingTutorials.Square360;
		GameManager.Instance.LoadSinglePlayerTimingEventTutorial();
	}
	
	private void btCircledCylinder_MouseClick(object sender, MouseEventArgs e)
	{
		window.enabled = false;
		GameManager.Instance.SelectedTutorial = (int)TimingTutorials.CircledCylinder;
		GameManager.Instance.LoadSinglePlayerTimingEventTutorial();
	}
	
	private void btEightFigure_MouseClick(object sender, MouseEventArgs e)
	{
		window.enabled = false;
		GameManager.Instance.SelectedTutorial = (int)TimingTutorials.EightFigure;
		GameManager.Instance.LoadSinglePlayerTimingEventTutorial();
	}
	
	private void btPlatform_MouseClick(object sender, MouseEventArgs e)
	{
		window.enabled = false;
		// The platform button starts the Ramp tutorial.
		GameManager.Instance.SelectedTutorial = (int)TimingTutorials.Ramp;
		GameManager.Instance.LoadSinglePlayerTimingEventTutorial();
	}
	
	private void btReverseGate_MouseClick(object sender, MouseEventArgs e)
	{
		window.enabled = false;
		GameManager.Instance.SelectedTutorial = (int)TimingTutorials.ReverseGate;
		GameManager.Instance.LoadSinglePlayerTimingEventTutorial();
	}
	
	private void btStart_MouseClick(object sender, MouseEventArgs e)
	{
		window.enabled = false;
		GameManager.Instance.SelectedTutorial = (int)TimingTutorials.StartLine;
		GameManager.Instance.LoadSinglePlayerTimingEventTutorial();
	}
	
	private void btFinish_MouseClick(object sender, MouseEventArgs e)
	{
		window.enabled = false;
		GameManager.Instance.SelectedTutorial = (int)TimingTutorials.FinishLine;
		GameManager.Instance.LoadSinglePlayerTimingEventTutorial();
	}
	
	private void btZigZag_MouseClick(object sender, MouseEventArgs e)
	{
		window.enabled = false;
		// Only this handler uses the qualifying enum and loader. SelectedTutorial is a plain int
		// shared by both enums, so a value has meaning only together with the loader that is
		// called.
		GameManager.Instance.SelectedTutorial = (int)QualifyingTutorials.ZigZag;
		GameManager.Instance.LoadSinglePlayerQualifyingEventTutorial();
	}
    #endregion

	protected override void LocalizeControls ()
	{
		// The title and back button have no cached field, so they are found by name at each call.
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("OBSTACLE_TUTORIALS");
		transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");

		// The tutorial buttons are looked up by name here rather than through the cached fields,
		// so renaming a child means changing both Start and this method.
		transform.FindChild("bt180Square").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("180_SQUARE");		
		transform.FindChild("bt360Square").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("360_SQUARE");
		transform.FindChild("btCircledCylinder").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("CIRCLED_CYLINDER");
		transform.FindChild("btEightFigure").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("EIGHT_FIGURE");
		transform.FindChild("btPlatform").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("PLATFORM");
		transform.FindChild("btReverseGate").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("REVERSE_GATE");
		transform.FindChild("btStart").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("START");
		transform.FindChild("btFinish").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("FINISH");
		transform.FindChild("btZigZag").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("ZIG_ZAG");
	}
}
