/// <summary>
/// Five ordered difficulty levels, from VeryEasy at zero up to VeryHard at four.
/// </summary>
public enum GameDifficultyType
{
	VeryEasy,
	Easy,
	Normal,
	Hard,
	VeryHard
}
