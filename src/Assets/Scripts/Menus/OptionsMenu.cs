/*
 * Labels the options hub in the current language: its title, its back button and the seven buttons
 * leading to the option pages.
 */
using UnityEngine;

public class OptionsMenu : AbstractMenuClass
{
	protected override void LocalizeControls ()
	{
		// Each call finds the children by name, so a child renamed in the scene must be renamed
		// here too.
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("OPTIONS");
		transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");

		transform.FindChild("btWheelChair").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("WHEELCHAIR_AND_CHARACTER");
		transform.FindChild("btGenerals").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GENERAL_OPTIONS");
		transform.FindChild("btControls").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("CONTROLS");
		transform.FindChild("btVideo").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("VIDEO");
		transform.FindChild("btDeleteProfile").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("DELETE_ACTUAL_PROFILE");
		transform.FindChild("btAudio").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("AUDIO");
		// LANGUAGE_WORD is the same key the language menu uses for its title.
		transform.FindChild("btLanguage").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("LANGUAGE_WORD");
	}
}
