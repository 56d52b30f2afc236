/*
 * Makes its BitToggle act as a radio button within ToggleGroup: turning it on clears every toggle
 * in the group.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class ToggleGroupSwitch : MonoBehaviour {

	private BitToggle tgToggle;
	public BitToggle[] ToggleGroup;

	// Use this for initialization
	private void Start () {
	
		tgToggle = gameObject.GetComponent<BitToggle>();
		tgToggle.ValueChanged += new ValueChangedEventHandler(tgToggle_ValueChanged);
	}

	private void tgToggle_ValueChanged (object sender, ValueChangedEventArgs e)
	{
		if(tgToggle.Value){
			
			for(int k = 0; k < ToggleGroup.Length; k++){
				ToggleGroup[k].Value = false;
			}
		}else{
			// Turning it off is undone when no other group toggle is on, so one always stays
			// selected.
			bool otherSelected = false;
			for(int k = 0; !otherSelected && k < ToggleGroup.Length; k++){
				if(ToggleGroup[k].Value){
					otherSelected = true;
				}
			}
			if(!otherSelected){
				tgToggle.Value = true;
			}
		}
	}
}
