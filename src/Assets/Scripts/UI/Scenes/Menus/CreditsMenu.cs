/*
 * Credits window whose only work is filling each credit heading and the back button with localized
 * text. Start adds nothing beyond the base class.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class CreditsMenu : AbstractMenuClass
{
	public override void Start ()
	{
		base.Start ();
	}
	
	protected override void LocalizeControls ()
	{
		// Headings are found by child path under groupCredits, and each key is passed verbatim to
		// GetLocalizedText. Both the path and the key must match their source exactly.
		this.transform.FindChild("groupCredits/lbArt2D").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("ART_2D");
		this.transform.FindChild("groupCredits/lbArt3DAndAnimation").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("ART_3D_AND_ANIMATION");
		this.transform.FindChild("groupCredits/lbCoding").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("CODING");
		this.transform.FindChild("groupCredits/lbDevelopedBy").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("DEVELOPED_BY");
		this.transform.FindChild("groupCredits/lbMusicMainTheme").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("MUSIC_MIAN_THEME");
		this.transform.FindChild("groupCredits/lbProjectBy").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("PROYECT_BY");
		this.transform.FindChild("groupCredits/lbRulesSupervision").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("RULES_SUPERVISION");
		this.transform.FindChild("groupCredits/lbSound").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("SOUND");
		this.transform.FindChild("groupCredits/lbEnglishTextLocalization").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("ENGLISH_TEXT_LOCALIZATION");
		this.transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");
	}
}
