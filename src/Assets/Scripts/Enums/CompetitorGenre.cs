/// <summary>
/// Two-valued competitor category, with Male as the zero default.
/// </summary>
public enum CompetitorGenre
{
	Male,
	Female
}
