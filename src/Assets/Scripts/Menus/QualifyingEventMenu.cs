/*
 * A hub listing the two qualifying-match modes; it only finds its two buttons and gives them
 * localized text, and attaches no click handlers of its own.
 */
using UnityEngine;

public class QualifyingEventMenu : AbstractMenuClass
{
	private BitButton btQualifyingMatchCPU;
	private BitButton btQualifyingMatchPlayer;
	
	public override void Start()
	{
		btQualifyingMatchCPU = transform.FindChild("btQualifyingMatchCPU").GetComponent<BitButton>();
		btQualifyingMatchPlayer = transform.FindChild("btQualifyingMatchPlayer").GetComponent<BitButton>();
		base.Start();
	}


	protected override void LocalizeControls()
	{
		btQualifyingMatchCPU.Text = GameManager.Instance.GetLocalizedText("QUALIFYING_MATCH_CPU");
		btQualifyingMatchPlayer.Text = GameManager.Instance.GetLocalizedText("QUALIFYING_MATCH_PLAYER");
		transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("QUALIFYING_EVENT");
	}
}
