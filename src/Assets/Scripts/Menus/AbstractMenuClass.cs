using UnityEngine;

// Base of every menu: a MonoBehaviour on a menu window. Each menu starts hidden and is shown
// by its own Start, by a NavigationButton or by NavigateTo; GoToReturnWindow goes back to the
// menu that navigated to it.
public abstract class AbstractMenuClass : MonoBehaviour
{
	protected BitWindow window;

	//The menu to go back to (the one that navigated to this one)
	private AbstractMenuClass returnWindow;

	public virtual void Start ()
	{
		this.window = this.GetComponent<BitWindow>();
		this.window.Visible = false;

		this.LocalizeControls();
	}

	protected virtual void Update ()
	{
	}

	public virtual void ActivateWindow ()
	{
		//The language may have changed since the last time the window was shown
		this.LocalizeControls();

		this.window.Visible = true;
	}

	public virtual void DeactivateWindow ()
	{
		this.window.Visible = false;
	}

	public void NavigateTo (AbstractMenuClass targetMenuWindow)
	{
		this.DeactivateWindow();

		targetMenuWindow.returnWindow = this;
		targetMenuWindow.ActivateWindow();
	}

	public void GoToReturnWindow ()
	{
		if (this.returnWindow != null)
		{
			this.DeactivateWindow();
			this.returnWindow.ActivateWindow();
		}
	}

	protected abstract void LocalizeControls ();
}
