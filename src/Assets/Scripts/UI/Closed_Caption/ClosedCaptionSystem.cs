/*
 * Shows caption messages in a fixed set of labels, newest first. ShowCCMessage queues a message
 * with a lifetime. Each Update redraws every label, counts lifetimes down by game-speed-scaled
 * time and drops expired messages. Start registers with GameManager and shows or hides the window
 * from the captions setting.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BitWindow))]
public class ClosedCaptionSystem : MonoBehaviour 
{
	public BitLabel[] CCLines;
	
	List<ClosedCaptionMessage> currentMessages;
	
	BitWindow window;
	
	void Start()
	{
		GameManager.Instance.SetCCSystem(this);
		
		currentMessages = new List<ClosedCaptionMessage>(CCLines.Length);
		
		ClearCCMessages();
		
		window = GetComponent<BitWindow>();
		if (GameManager.Instance.ClosedCaptionsActive)
		{
			window.Visible = true;
			window.Enabled = true;
		}
		else
		{
			window.Visible = false;
			window.Enabled = false;
		}
	}
	
	public void ShowCCMessage(ClosedCaptionMessage ccmsg, float time)
	{
		if (!ccmsg.IsValid)
		{
			return;
		}
		
		// A shared message already on screen is not restarted. A message that allows multiples is
		// cloned so that each copy keeps its own TimeLeft.
		if (!ccmsg.AllowMultiple && ccmsg.TimeLeft > 0)
		{
			return;
		}
		else if (ccmsg.AllowMultiple)
		{
			ccmsg = ccmsg.Clone() as ClosedCaptionMessage;
		}
		
		ccmsg.TimeLeft = time;
	
		if (ccmsg.RequiresLocalization)
		{
			if (ccmsg.LocId == string.Empty)
			{
				ccmsg.LocId = ccmsg.Message;
			}
			ccmsg.Message = GameManager.Instance.GetLocalizedText(ccmsg.LocId);
		}
		
		// With every line full, the oldest message at the end is evicted. For example, with 3
		// lines and 3 messages, the third is zeroed and removed before the new one goes to index
		// 0.
		if (currentMessages.Count >= CCLines.Length)
		{
			currentMessages[CCLines.Length-1].TimeLeft = 0;
			currentMessages.RemoveAt(CCLines.Length-1);
		}
		
		currentMessages.Insert(0, ccmsg);
	}
	
	public void ClearCCMessages()
	{
		currentMessages.ForEach(m => m.TimeLeft = 0);
		currentMessages.Clear();
	}
	
	public void HideCCSystem()
	{
		window.Visible = false;
		window.Enabled = false;
	}
	
	void Update()
	{
		for (int i = 0; i < CCLines.Length; i++)
		{
			CCLines[i].Content.text = string.Empty;
		}
		
		for (int i = 0; i < currentMessages.Count; i++)
		{
			CCLines[i].Content.text = string.Format("[{0}]", currentMessages[i].Message);
			CCLines[i].Color = currentMessages[i].TextColor;
		}
		
		for (int i = 0; i < currentMessages.Count; i++)
		{
			currentMessages[i].TimeLeft -= Time.deltaTime * GameManager.Instance.GameSpeed;
		}
		
		bool deleted = false;
		int index = 0;
		while (!deleted)
		{
			deleted = true;
			for (index = 0; index < currentMessages.Count; index++)
			{
				if (currentMessages[index].TimeLeft <= 0)
				{
					currentMessages.RemoveAt(index);
					deleted = false;
					break;
				}
			}
		}
	}
}
