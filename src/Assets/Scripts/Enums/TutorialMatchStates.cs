/// <summary>
/// Tutorial match phases Intro, Playing, Paused and Finished, numbered zero to three.
/// </summary>
public enum TutorialMatchStates
{
	Intro,
	Playing,
	Paused,
	Finished
}
