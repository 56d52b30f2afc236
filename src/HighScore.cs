/*
 * Holds one finished run's player name, time in seconds and division, fixed once built;
 * GetObjectData and the serialization constructor use the same three keys, so a score
 * StorageManager writes reads back with the same values.
 */
using System;
using System.Runtime.Serialization;

//The time a player took to finish a timing event
[Serializable]
public class HighScore : ISerializable
{
	/// <summary>
	/// GetObjectData and the serialization constructor both use these keys; renaming one breaks the
	/// reading of files already saved.
	/// </summary>
	private const string NAME = "Name";
	private const string SECONDS = "Seconds";
	private const string DIVISION = "Division";

	private string name;
	private float seconds;
	private Divisions division;

	public HighScore(string name, float seconds, Divisions division)
	{
		this.name = name;
		this.seconds = seconds;
		this.division = division;
	}

	public HighScore(SerializationInfo info, StreamingContext ctxt)
	{
		this.name = info.GetString(NAME);
		this.seconds = info.GetSingle(SECONDS);
		this.division = (Divisions)info.GetValue(DIVISION, typeof(Divisions));
	}

	public string Name
	{
		get { return this.name; }
	}

	public float Seconds
	{
		get { return this.seconds; }
	}

	public string TimeString
	{
		get { return FormatTime.timeSecondsToString(this.seconds); }
	}

	#region ISerializable Members

	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue(NAME, this.name);
		info.AddValue(SECONDS, this.seconds);
		info.AddValue(DIVISION, this.division);
	}

	#endregion
}
