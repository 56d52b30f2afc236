/*
 * Base for one-button input screens: caches the BitWindow in Start, which subclasses must call,
 * and exposes the inputs vector they set.
 */
using UnityEngine;

[RequireComponent(typeof(BitWindow))]
public abstract class OneButtonUI : MonoBehaviour {
	
	protected BitWindow window;
	
	protected Vector2 inputs = Vector2.zero;

	protected virtual void Start ()
	{
		window = GetComponent<BitWindow>();
	}

	public Vector2 GetInputs(){
		return inputs;
	}
	
	public abstract void ShowUI();
	public abstract void HideUI();
}
