/// <summary>
/// Five divisions, D1 through D5, numbered zero to four in order.
/// </summary>
public enum Divisions
{
	D1,
	D2,
	D3,
	D4,
	D5
}
