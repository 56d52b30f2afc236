using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

//The timing event's high scores, best (lowest time) first
[Serializable]
public class HighScores : ISerializable
{
	private const string HIGH_SCORES = "HighScores";

	private List<HighScore> highScores;
	private HighScore lastAdded;

	public HighScores()
	{
		this.highScores = new List<HighScore>();
	}

	public HighScores(SerializationInfo info, StreamingContext ctxt)
	{
		this.highScores = new List<HighScore>((HighScore[])info.GetValue(HIGH_SCORES, typeof(HighScore[])));
	}

	//The last score added while the game runs
	public HighScore LastAdded
	{
		get { return this.lastAdded; }
	}

	public void AddHighScore(HighScore highScore)
	{
		//After the scores with a lower or equal time
		int index = 0;
		while (index < this.highScores.Count && this.highScores[index].Seconds <= highScore.Seconds)
		{
			index++;
		}
		this.highScores.Insert(index, highScore);
		this.lastAdded = highScore;

		GameManager.Instance.SaveHighScores();
	}

	public HighScore[] GetGlobalHighScores()
	{
		return this.highScores.ToArray();
	}

	#region ISerializable Members

	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue(HIGH_SCORES, this.highScores.ToArray());
	}

	#endregion
}
