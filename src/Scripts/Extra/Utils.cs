/*
 * Static helpers. They load and save TimedMessage subtitle lists as XML, list the fields the
 * exporter writes, shuffle arrays and lists in place, and format seconds as mm:ss. The exporter
 * names each attribute with the lowercased field name, which is the form the loader looks up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System;

public class Utils
{
	
	public static List<TimedMessage> GetSubtitlesFromXml(string filename)
	{
		List<TimedMessage> subtitles = new List<TimedMessage>();
		XmlDocument xmldoc = new XmlDocument();
		// With no resolver, external DTDs and entities aren't fetched while loading.
		xmldoc.XmlResolver = null;
		xmldoc.Load(filename);  
		
		// Matches Message elements at any depth in the document.
		XmlNodeList xmlNode = xmldoc.GetElementsByTagName("Message");
		
		TimedMessage message;
		foreach (XmlNode node in xmlNode)
		{
			message = new TimedMessage();
			// Strips tabs and newlines but keeps spaces and carriage returns, so "\tHi\n" becomes
			// "Hi".
			message.Message = node.InnerText.Replace("\t", string.Empty).Replace("\n", string.Empty);
			// Each attribute is parsed on its own. A missing attribute or a bad value throws, the
			// empty catch swallows it, and that field keeps its default.
			try {
				message.StartTime = System.Single.Parse(node.Attributes["starttime"].Value);
			} catch {}
			
			try {
				message.ShowingTime = System.Single.Parse(node.Attributes["showingtime"].Value);
			} catch {}

			try {
				message.MarkTotalTime = bool.Parse(node.Attributes["highlighttotaltime"].Value);
			} catch {}

			try {
				message.MarkObstacleTime = bool.Parse(node.Attributes["highlightobstacletime"].Value);
			} catch {}

			try {
				message.MarkPenalizationTime = bool.Parse(node.Attributes["highlightpenalizationtime"].Value);
			} catch {}

			try {
				message.PauseGame = bool.Parse(node.Attributes["pausegame"].Value);
			} catch {}

			try {
				message.RequiresLocalization = bool.Parse(node.Attributes["requireslocalization"].Value);
			} catch {}

			try {
				message.UseNextLine = bool.Parse(node.Attributes["usenextline"].Value);
			} catch {}

			try {
				message.ShowGuideLines = bool.Parse(node.Attributes["showguidelines"].Value);
			} catch {}

			try {
				// Accepts either spelling of this attribute name.
				message.GuideLinesIndex = int.Parse((node.Attributes["guidelinesIndex"] ?? node.Attributes["guidelinesindex"]).Value);
			} catch {}

			try {
				message.ShowPenalizationInfo = bool.Parse(node.Attributes["showpenalizationinfo"].Value);
			} catch {}

			try {
				message.PenalizationTime = float.Parse(node.Attributes["penalizationtime"].Value);
			} catch {}

			try {
				message.ShowDisqualification = bool.Parse(node.Attributes["showdisqualification"].Value);
			} catch {}
			subtitles.Add(message);
		}
		return subtitles;
	}
	
	public static void ExportSubtitlesPkgToXml(TutorialSubtitles package, string path)
	{
		XmlDocument xmldoc = new XmlDocument();
		// The document has no root yet, so this declaration becomes its first node.
		XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
		xmldoc.InsertBefore(xmldecl, xmldoc.DocumentElement);
		
		XmlElement xmlRoot =  xmldoc.CreateElement("Messages");
		XmlElement xmlNode = null;
		XmlAttribute xmlAttr;
		FieldInfo[] fields = GetSerializedFields<TimedMessage>();
		for(int i = 0; i < package.Subtitles.Count; i++)
		{
			xmlNode = xmldoc.CreateElement("Message");
			xmlNode.InnerText = package.Subtitles[i].Message;
			for(int j = 0; j < fields.Length; j++)
			{
				// A field named StartTime becomes the attribute "starttime". Bool values are
				// written as "True" or "False", and bool.Parse reads them back without regard to
				// case.
				xmlAttr = xmldoc.CreateAttribute(fields[j].Name.ToLower());
				object field = fields[j].GetValue(package.Subtitles[i]);
				// A null field still gets an attribute, with an empty value.
				if(field != null)
					xmlAttr.Value = field.ToString();
				xmlNode.Attributes.Append(xmlAttr);
			}
			// add new node to end of root node    
			xmlRoot.AppendChild(xmlNode);
		}
		xmldoc.AppendChild(xmlRoot);
		// Writes the file to path, replacing any existing file there.
		xmldoc.Save(path);
	}
	
	public static FieldInfo[] GetSerializedFields<T>()
	{
		// Takes instance fields only, both public and non-public. Static fields are left out.
		FieldInfo[] fis = typeof(T).GetFields(BindingFlags.Instance | 
		                                      BindingFlags.Public |
		                                      BindingFlags.NonPublic);
		List<FieldInfo> fields = new List<FieldInfo>();
		
		for(int i = 0; i < fis.Length; i++)
		{
			// fields that have HideInInspector attribute should not be returned
			if(fis[i].GetCustomAttributes(typeof(HideInInspector), true).Length > 0)
				continue;
			
			// non-public fields marked as not serialized are skipped
			if(!fis[i].IsPublic && fis[i].IsNotSerialized)
				continue;
			
			fields.Add(fis[i]);
		}
		
		return fields.ToArray();
	}

	/// <summary>
	/// A Fisher–Yates shuffle. Going down from the last index, each element swaps with a random
	/// index from 0 to i inclusive. Arrays of length 0 or 1 stay as they are.
	/// </summary>
	public static void Shuffle<T>(ref T[] array)
	{
		System.Random rnd = new System.Random();
		int k;
		T tmp;
		for(int i = array.Length - 1; i > 0; i--)
	    {
	        k = rnd.Next(i + 1);
			tmp = array[i];
			array[i] = array[k];
			array[k] = tmp;
	    }
	}

	/// <summary>
	/// Uses the same in-place shuffle as the array overload.
	/// </summary>
	public static void Shuffle<T>(ref List<T> list)
	{
		System.Random rnd = new System.Random();
		int k;
		T tmp;
		for(int i = list.Count - 1; i > 0; i--)
	    {
	        k = rnd.Next(i + 1);
			tmp = list[i];
			list[i] = list[k];
			list[k] = tmp;
	    }
	}

	/// <summary>
	/// For example, 125.7 gives "02:05". Minutes aren't capped, so 6000 gives "100:00".
	/// </summary>
	public static string TimeSecondsToString(float seconds)
	{
		int minutes = Mathf.FloorToInt(seconds / 60);
		int sec = Mathf.FloorToInt(seconds % 60);
		return string.Format("{0:00}:{1:00}", minutes, sec);
	}
	
}
