/*
 * Finish window that also lists the global high scores. Before the inherited activation runs, it
 * copies names and time strings into paired label arrays and hides rows past the end of the list.
 * The entry most recently added is coloured green.
 */
using Bitverse.Unity.Gui;
using UnityEngine;


public class FinishWindowScriptWithScores : FinishWindowScript
{
    public BitLabel[] lbScores;
    public BitLabel[] lbNames;

    public override void Start()
    {
        base.Start();
    }

    public override void ActivateWindow(string message)
    {
        // The scores are filled before base.ActivateWindow makes the window visible.
        FillScreenScores();
        
		base.ActivateWindow(message);
    }

    private void FillScreenScores()
    {
        HighScore[] highScores = GameManager.Instance.HighScores.GetGlobalHighScores();

        // The loop runs over lbNames and uses the same index in lbScores, so lbScores must be at
        // least as long.
        for (int i = 0; i < lbNames.Length; i++)
        {
            if (i < highScores.Length)
            {
                lbNames[i].Visible = true;
                lbNames[i].Text = highScores[i].Name;

                lbScores[i].Visible = true;
                lbScores[i].Text = highScores[i].TimeString;

                // Green for the entry equal to LastAdded takes priority over striping. Otherwise
                // even-numbered rows (i = 1, 3, …) are grey and the rest are white.
                if (highScores[i] == GameManager.Instance.HighScores.LastAdded)
                {
                    lbNames[i].Color = Color.green;
                    lbScores[i].Color = Color.green;
                }
                else if ((i + 1) % 2 == 0)
                {
                    lbNames[i].Color = Color.grey;
                    lbScores[i].Color = Color.grey;
                }
                else
                {
                    lbNames[i].Color = Color.white;
                    lbScores[i].Color = Color.white;
                }
            }
            else
            {
                lbNames[i].Visible = false;
                lbScores[i].Visible = false;
            }
        }
    }
}
