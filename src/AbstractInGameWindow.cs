/*
 * Base behaviour for the popup windows shown during a match. Start caches the scene's MatchControl
 * and this object's BitWindow, then translates child control text. Subclasses find their buttons
 * before calling base.Start. Showing or hiding always sets Enabled and Visible together.
 */
using Bitverse.Unity.Gui;
using UnityEngine;


public class AbstractInGameWindow : MonoBehaviour
{
    [HideInInspector]
    public BitWindow window;
	protected MatchControl oMatchControl;

    public virtual void Start()
    {
        // The lookup runs once, and subclasses use oMatchControl later, so a MatchControl must be
        // in the scene when Start runs.
        oMatchControl = (MatchControl)FindObjectOfType(typeof(MatchControl));
        window = transform.GetComponent<BitWindow>();

        localizeControls(); 
    }

    public virtual void ActivateWindow()
    {
        window.Enabled = true;
        window.Visible = true;
    }

    public virtual void DeactivateWindow()
    {
        window.Enabled = false;
        window.Visible = false;
    }

    protected void localizeControls()
    {
        BitLabel[] labels = GetComponentsInChildren<BitLabel>();

        if (labels != null)
        {
            for (int i = 0; i < labels.Length; i++)
            {
                // The text already on a control is used as its localization key, and empty text is
                // skipped. Example: a button holding "EXIT" gets GameManager's text for that key.
                if (labels[i].Content.text != string.Empty)
                {
                    labels[i].Content.text = GameManager.Instance.GetLocalizedText(labels[i].Content.text);
                }
            }
        }

        BitButton[] buttons = GetComponentsInChildren<BitButton>();

        if (buttons != null)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].Content.text != string.Empty)
                {
                    buttons[i].Content.text = GameManager.Instance.GetLocalizedText(buttons[i].Content.text);
                }
            }
        }
    }  
}
