using UnityEngine;

public static class FormatTime
{
	public static string timeSecondsToString(float seconds)
	{
		int num = Mathf.FloorToInt(seconds / 60f);
		int num2 = Mathf.FloorToInt(seconds % 60f);
		return string.Format("{0:00}:{1:00}", num, num2);
	}
}
