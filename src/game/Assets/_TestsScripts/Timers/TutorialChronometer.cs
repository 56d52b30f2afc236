using UnityEngine;

/// <summary>
/// Chronometer of the tutorials: it runs at the tutorial's speed (play, pause, forward and rewind),
/// so its time goes back when the tutorial is rewound.
/// </summary>
public class TutorialChronometer : Chronometer
{
	protected override void Update()
	{
		if(SyncWithGameSpeed) {
			Multiplier = GameManager.Instance.GetGameSpeed();
		}
		
		// Updates de timer!
		timerObject.Update(Time.deltaTime*Multiplier);
	}
}
