using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The subtitles of a tutorial, as a package that can be edited from the Inspector
/// and exported to the tutorial's XML file (Utils.ExportSubtitlesPkgToXml).
/// </summary>
public class TutorialSubtitles : ScriptableObject
{
	public List<TimedMessage> Subtitles = new List<TimedMessage>();
}
