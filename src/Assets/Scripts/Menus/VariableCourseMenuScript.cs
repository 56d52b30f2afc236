/*
 * A course picker where the player chooses one of 27 numbered variable courses or a random one,
 * previews its map and starts the single-player timing event. The list is built inside
 * LocalizeControls, with Random at index 0 and options 1 to 27. Selecting an entry updates the
 * label and the preview picture from CourseMapsTextures. Accept sets the timing variation and
 * loads the game.
 */
using UnityEngine;

public class VariableCourseMenuScript : AbstractMenuClass
{
	private BitButton btAccept;
	private BitLabel lbVariableCourseSelected;
	private BitList lsVariableCourse;
	private BitPicture ptCourseMap;
	/// <summary>
	/// Indexed by course index; entry 0 is never read because Random clears the picture, so options
	/// 1 to 27 need at least 28 elements.
	/// </summary>
	public Texture[] CourseMapsTextures;

	public override void Start()
	{
		btAccept = transform.FindChild("btAccept").GetComponent<BitButton>();
		lbVariableCourseSelected = transform.FindChild("groupVariableCourse").FindChild("lbVariableCourseSelected").GetComponent<BitLabel>();
		lsVariableCourse = transform.FindChild("groupVariableCourse").FindChild("lsVariableCourse").GetComponent<BitList>();
		// The populator is assigned before LocalizeControls fills the list.
		lsVariableCourse.Populator = new ListVariableCoursePopulator();
		ptCourseMap = transform.FindChild("ptCourseMap").GetComponent<BitPicture>();
		btAccept.MouseClick += new Bitverse.Unity.Gui.MouseClickEventHandler(this.btAccept_MouseClick);
		lsVariableCourse.SelectionChanged += new Bitverse.Unity.Gui.SelectionChangedEventHandler<object>(this.lsVariableCourse_SelectionChanged);
		base.Start();
	}

	#region Fill Lists

	private void FillWithVariableCourses(BitList ls)
	{
		ls.Model.Clear();
		ls.Model.Add(new ItemListVariableCourse(0, GameManager.Instance.GetLocalizedText("RANDOM")));
		// Indices run from 1 to 27 inclusive, and each label uses the same number as its index.
		for (int i = 1; i <= 27; i++)
		{
			ls.Model.Add(new ItemListVariableCourse(i, GameManager.Instance.GetLocalizedText("OPTION") + " " + i.ToString()));
		}
		ls.ClearSelection();
		ls.SelectItem(ls.Model[0]);
		// The label is set directly for the preselected Random entry.
		lbVariableCourseSelected.Text = (ls.SelectedItems[0] as ItemListVariableCourse).Description;
	}
	#endregion

	private void btAccept_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		// Index 0 stands for Random; any other index is passed on as the variation.
		if ((lsVariableCourse.SelectedItems[0] as ItemListVariableCourse).Index != 0)
		{
			GameManager.Instance.SinglePlayerSetVariation((lsVariableCourse.SelectedItems[0] as ItemListVariableCourse).Index);
		}
		else
		{
			// The int overload of Random.Range excludes its maximum, so the result runs from 1 to
			// TIMING_EVENTS_VARIATIONS minus 1; with 28 that gives 1 to 27.
			GameManager.Instance.SinglePlayerSetVariation(UnityEngine.Random.Range(1, GameManager.TIMING_EVENTS_VARIATIONS));
		}
		GameManager.Instance.LoadSinglePlayerTimingEventGame();
	}

	private void lsVariableCourse_SelectionChanged(object sender, Bitverse.Unity.Gui.SelectionChangedEventArgs<object> e)
	{
		if (e.Selection.Length > 0)
		{
			lbVariableCourseSelected.Text = (e.Selection[0] as ItemListVariableCourse).Description;
			if ((e.Selection[0] as ItemListVariableCourse).Index == 0)
			{
				// Random has no map, so the preview is cleared.
				ptCourseMap.Content.image = null;
			}
			else
			{
				ptCourseMap.Content.image = CourseMapsTextures[(e.Selection[0] as ItemListVariableCourse).Index];
			}
		}
	}

	protected override void LocalizeControls()
	{
		btAccept.Text = GameManager.Instance.GetLocalizedText("ACCEPT");
		transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");
		transform.FindChild("groupVariableCourse").FindChild("lbVariableCourse").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("VARIABLE_COURSE_SELECTED") + ":";
		// Each call rebuilds the list in the current language and resets the selection to Random.
		FillWithVariableCourses(lsVariableCourse);
	}
}
