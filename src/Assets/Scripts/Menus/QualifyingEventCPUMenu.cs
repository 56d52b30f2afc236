/*
 * A setup screen for a qualifying match against the computer. Each activation copies the stored
 * finish option and difficulty from GameManager into the toggles. The finish toggle writes back to
 * GameManager on every change. Difficulty is written only when the match button is clicked; the
 * click then disables the window and loads the qualifying match with false.
 */
using UnityEngine;

public class QualifyingEventCPUMenu : AbstractMenuClass
{
	private BitButton btQualifyingMatchCPU;
	private BitToggle tgAllowFinish;
	private BitToggle tgVeryEasy;
	private BitToggle tgEasy;
	private BitToggle tgNormal;
	private BitToggle tgHard;
	private BitToggle tgVeryHard;
	
	public override void Start()
	{
		btQualifyingMatchCPU = transform.FindChild("btQualifyingMatchCPU").GetComponent<BitButton>();
		tgAllowFinish = transform.FindChild("tgAllowFinish").GetComponent<BitToggle>();
		tgVeryEasy = transform.FindChild("groupDifficulty/tgVeryEasy").GetComponent<BitToggle>();
		tgEasy = transform.FindChild("groupDifficulty/tgEasy").GetComponent<BitToggle>();
		tgNormal = transform.FindChild("groupDifficulty/tgNormal").GetComponent<BitToggle>();
		tgHard = transform.FindChild("groupDifficulty/tgHard").GetComponent<BitToggle>();
		tgVeryHard = transform.FindChild("groupDifficulty/tgVeryHard").GetComponent<BitToggle>();
		btQualifyingMatchCPU.MouseClick += new Bitverse.Unity.Gui.MouseClickEventHandler(this.btQualifyingMatchCPU_MouseClick);
		// The difficulty toggles get no handlers; their state is read only when the match button
		// is clicked.
		tgAllowFinish.ValueChanged += new Bitverse.Unity.Gui.ValueChangedEventHandler(this.tgAllowFinish_ValueChanged);
		base.Start();
	}
	
	public override void ActivateWindow()
	{
		tgAllowFinish.Value = GameManager.Instance.AllowLooserFinishOnQualifying;
		// Only the toggle matching the stored difficulty is set true, and the others are not
		// touched here; a value outside these five cases sets none of them.
		switch (GameManager.Instance.Difficulty)
		{
		case GameDifficultyType.VeryEasy:
			tgVeryEasy.Value = true;
			break;
		case GameDifficultyType.Easy:
			tgEasy.Value = true;
			break;
		case GameDifficultyType.Normal:
			tgNormal.Value = true;
			break;
		case GameDifficultyType.Hard:
			tgHard.Value = true;
			break;
		case GameDifficultyType.VeryHard:
			tgVeryHard.Value = true;
			break;
	}
		base.ActivateWindow();
	}
	
	private void btQualifyingMatchCPU_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
	{
		// The toggles are checked from VeryEasy to VeryHard and the first one that is on wins.
		// Both Difficulty and DifficultyStruct are set from the same value. If no toggle is on,
		// both keep their previous values.
		if (tgVeryEasy.Value)
		{
			GameManager.Instance.Difficulty = GameDifficultyType.VeryEasy;
			GameManager.Instance.DifficultyStruct = new GameDifficulty(GameDifficultyType.VeryEasy);
		}
		else if (tgEasy.Value)
		{
			GameManager.Instance.Difficulty = GameDifficultyType.Easy;
			GameManager.Instance.DifficultyStruct = new GameDifficulty(GameDifficultyType.Easy);
		}
		else if (tgNormal.Value)
		{
			GameManager.Instance.Difficulty = GameDifficultyType.Normal;
			GameManager.Instance.DifficultyStruct = new GameDifficulty(GameDifficultyType.Normal);
		}
		else if (tgHard.Value)
		{
			GameManager.Instance.Difficulty = GameDifficultyType.Hard;
			GameManager.Instance.DifficultyStruct = new GameDifficulty(GameDifficultyType.Hard);
		}
		else if (tgVeryHard.Value)
		{
			GameManager.Instance.Difficulty = GameDifficultyType.VeryHard;
			GameManager.Instance.DifficultyStruct = new GameDifficulty(GameDifficultyType.VeryHard);
		}
		// The window is disabled before the match is loaded.
		window.enabled = false;
		GameManager.Instance.LoadQualifyingMatch(false);
	}
	
	private void tgAllowFinish_ValueChanged(object sender, Bitverse.Unity.Gui.ValueChangedEventArgs e)
	{
		// The option is written straight to GameManager, so it is kept even if the player leaves
		// without starting a match.
		GameManager.Instance.AllowLooserFinishOnQualifying = tgAllowFinish.Value;
	}
	
	protected override void LocalizeControls()
	{
		btQualifyingMatchCPU.Text = GameManager.Instance.GetLocalizedText("QUALIFYING_MATCH_CPU");
		transform.FindChild("btBack").GetComponent<BitButton>().Text = GameManager.Instance.GetLocalizedText("GO_BACK");
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("QUALIFYING_MATCH_CPU");
		tgAllowFinish.Text = GameManager.Instance.GetLocalizedText("QUALIFYING_CONTINUE_PLAYING");
		tgVeryEasy.Text = GameManager.Instance.GetLocalizedText("VERY_EASY");
		tgEasy.Text = GameManager.Instance.GetLocalizedText("EASY");
		tgNormal.Text = GameManager.Instance.GetLocalizedText("NORMAL");
		tgHard.Text = GameManager.Instance.GetLocalizedText("HARD");
		tgVeryHard.Text = GameManager.Instance.GetLocalizedText("VERY_HARD");
		transform.FindChild("groupDifficulty/lbDifficulty").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("DIFFICULTY");
	}
}
