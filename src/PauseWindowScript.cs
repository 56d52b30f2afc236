/*
 * Pause menu. Each button first ends the pause through MatchControl. Restart also hides the window
 * and restarts the match, and Exit returns to the main menu.
 */
using UnityEngine;
using Bitverse.Unity.Gui;


public class PauseWindowScript : AbstractInGameWindow
{
    private BitButton btResume;
    private BitButton btRestart;
    private BitButton btExit;

    public override void Start()
	{
        btResume = transform.FindChild("btResume").GetComponent<BitButton>();
        btRestart = transform.FindChild("btRestart").GetComponent<BitButton>();
        btExit = transform.FindChild("btExit").GetComponent<BitButton>();

		btResume.MouseClick += new MouseClickEventHandler(btResume_MouseClick);
		btRestart.MouseClick += new MouseClickEventHandler(btRestart_MouseClick);
        btExit.MouseClick += new MouseClickEventHandler(btExit_MouseClick);

		base.Start();
	}

    private void btResume_MouseClick(object sender, MouseEventArgs e)
	{
		oMatchControl.EndPause();
	}

    private void btRestart_MouseClick(object sender, MouseEventArgs e)
    {
        // Only Restart hides the window in this class. Resume and Exit do not touch its visibility
        // here.
        DeactivateWindow();
		oMatchControl.EndPause();
        // The restart runs after EndPause, so the pause is already ended when the match restarts.
        oMatchControl.RestartMatch();
    }

    private void btExit_MouseClick(object sender, MouseEventArgs e)
    {
        oMatchControl.EndPause();
        GameManager.Instance.BackToMainMenu();
    }
}
