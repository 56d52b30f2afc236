/*
 * A timing-event menu whose fixed-course button sets variation 0 and loads the single-player
 * timing event game directly. Only btFixedCourse gets a click handler here, while btVariableCourse
 * only receives its localized text.
 */
using UnityEngine;

public class TimingEventMenu : AbstractMenuClass
{
	private BitButton btFixedCourse;
	
	public override void Start()
	{
		btFixedCourse = transform.FindChild("btFixedCourse").GetComponent<BitButton>();
		btFixedCourse.MouseClick += new Bitverse.Unity.Gui.MouseClickEventHandler(this.btFixedCourse_MouseClick);
		base.Start();
		
	}

	private void btFixedCourse_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		// Variation 0 is used for the fixed course; the variable-course menu always passes 1 or
		// more.
		GameManager.Instance.SinglePlayerSetVariation(0);
		GameManager.Instance.LoadSinglePlayerTimingEventGame();
	}

	protected override void LocalizeControls()
	{
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("TIMING_EVENT");
		transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");
		transform.FindChild("btFixedCourse").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("FIXED_COURSE");
		transform.FindChild("btVariableCourse").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("VARIABLE_COURSE");
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("TIMING_EVENT");
	}
}
