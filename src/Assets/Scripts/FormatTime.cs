/*
 * Formats seconds as zero-padded minutes:seconds and drops any fraction, so 125.7 gives 02:05.
 */
using UnityEngine;

public static class FormatTime
{
	public static string timeSecondsToString(float seconds)
	{
		int minutes = Mathf.FloorToInt(seconds / 60f);
		int remainingSeconds = Mathf.FloorToInt(seconds % 60f);
		return string.Format("{0:00}:{1:00}", minutes, remainingSeconds);
	}
}
