/*
 * End-of-match popup with replay and exit, using the same countdown scheme as the disqualification
 * window. A Chronometer counts down CountdownRestartTime, and Update refreshes the " (N)" suffix
 * on the replay label. Moving the mouse cancels the auto-restart. A finished countdown or a replay
 * click restarts the match through MatchControl, and exit returns to the main menu.
 * ActivateWindow(string) is virtual so a subclass can fill more content first. In qualifying
 * matches it skips the countdown when GameManager allows a losing finish.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class FinishWindowScript : AbstractInGameWindow
{
    private BitButton btRestart;
    private BitButton btExit;
    private BitLabel lbText;

    public int CountdownRestartTime = 7;

    private Chronometer restartTimer;
    private float mouseX;
    private float mouseY;
    private bool autoRestart;

    public override void Start()
	{
        btRestart = transform.FindChild("btRestart").GetComponent<BitButton>();
        btExit = transform.FindChild("btExit").GetComponent<BitButton>();
        lbText = transform.FindChild("lbText").GetComponent<BitLabel>();

		btRestart.MouseClick += btRestart_MouseClick;
        btExit.MouseClick += btExit_MouseClick;

        restartTimer = gameObject.AddComponent<Chronometer>();
        restartTimer.OnCountdownFinished += OnCountdown_Finished;

		base.Start();
	}

    private void Update()
    {
        if (autoRestart)
        {
            if (mouseX != Input.mousePosition.x || mouseY != Input.mousePosition.y)
            {
                autoRestart = false;
                restartTimer.Stop();
                // After the mouse moves, the four characters " (N)" are cut, leaving the plain
                // localized "REPLAY" text.
                btRestart.Text = btRestart.Text.Substring(0, btRestart.Text.Length - 4);
            }
            else
            {
                // Example: "REPLAY (3)" with GetElapsed() at 1.2 becomes "REPLAY (2)". Length - 4
                // and Length - 2 both count a one-digit number.
                btRestart.Text = btRestart.Text.Substring(0, btRestart.Text.Length - 2) + ((int)restartTimer.GetElapsed() + 1).ToString() + ")";
            }
        }
    }

    private void btRestart_MouseClick(object sender, MouseEventArgs e)
    {
        autoRestart = false;
        restartTimer.Stop();
        
		RestartMatch();
    }

    private void btExit_MouseClick(object sender, MouseEventArgs e)
    {
        autoRestart = false;
        restartTimer.Stop();

        DeactivateWindow();
        GameManager.Instance.BackToMainMenu();
    }

    public virtual void ActivateWindow(string message)
    {
        // The null check lets activation go on when no BitLabel was found on lbText.
        if (lbText != null)
        {
            lbText.Text = message;
        }

        // The label is reset from the key on every activation, so no suffix from an earlier
        // countdown remains.
        btRestart.Text = GameManager.Instance.GetLocalizedText("REPLAY");

        // In either qualifying state, the countdown runs only when AllowLooserFinishOnQualifying
        // is false. Otherwise the label stays plain and the player must click. Every other state
        // counts down.
        if ( GameManager.Instance.CurrentState == GameManager.GameStates.SinglePlayerQualifyingMatch ||
            GameManager.Instance.CurrentState == GameManager.GameStates.TwoPlayersQualifyingMatch )
        {
            if ( !GameManager.Instance.AllowLooserFinishOnQualifying)
            {
                restartTimer.StartCountdown(CountdownRestartTime);
                btRestart.Text += " (" + ((int)restartTimer.GetElapsed() + 1).ToString() + ")";

                mouseX = Input.mousePosition.x;
                mouseY = Input.mousePosition.y;
                autoRestart = true;
            }
        }
        else
        {
            restartTimer.StartCountdown(CountdownRestartTime);
            btRestart.Text += " (" + ((int)restartTimer.GetElapsed() + 1).ToString() + ")";

            mouseX = Input.mousePosition.x;
            mouseY = Input.mousePosition.y;
            autoRestart = true;
        }

        // The window is shown only after the label text has its final form.
        base.ActivateWindow();
    }

    private void OnCountdown_Finished(Chronometer chronoFinished)
    {
        RestartMatch();
    }

    private void RestartMatch()
    {
        DeactivateWindow();
        oMatchControl.RestartMatch();
    }
}
