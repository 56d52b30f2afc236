/// <summary>
/// Two qualifying tutorial choices, where Complete is zero and ZigZag is one.
/// </summary>
public enum QualifyingTutorials
{
	Complete,
	ZigZag
}
