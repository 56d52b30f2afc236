/*
 * Labels the play menu in the current language: its title, its back button and its timing-event,
 * qualifying-event and tutorials buttons, with the tutorials button using the HOW_TO_PLAY key.
 */
using UnityEngine;

public class PlayMenu : AbstractMenuClass
{
	protected override void LocalizeControls ()
	{
		transform.FindChild("btTimingEvent").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("TIMING_EVENT");
		transform.FindChild("btQualifyingEvent").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("QUALIFYING_EVENT");
		transform.FindChild("btTutorials").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("HOW_TO_PLAY");
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("PLAY");
		transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");
	}
}
