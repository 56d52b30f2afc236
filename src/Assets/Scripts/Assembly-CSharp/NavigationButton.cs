/*
 * Subscribes to the sibling BitButton's click and asks the parent's AbstractMenuClass to navigate
 * to TargetMenuWindow.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class NavigationButton : MonoBehaviour {

	public AbstractMenuClass TargetMenuWindow;
	private BitButton btButton;

	// Use this for initialization
	private void Start () {
		
		btButton = gameObject.GetComponent<BitButton>();
		btButton.MouseClick += new MouseClickEventHandler(btButton_MouseClick);
		
		
	}

	private void btButton_MouseClick (object sender, MouseEventArgs e)
	{
		// The parent is looked up again on every click.
		transform.parent.GetComponent<AbstractMenuClass>().NavigateTo(TargetMenuWindow);
	}
}
