// Stand-in for the Bitverse Unity GUI library, written from its callers in src/:
// the controls (global namespace, as the decompiled callers show). Each control is a component on a
// GameObject under its window; it keeps its text/content, value, Enabled, Visible, Color, model and
// selection, and raises its events when the value changes or when the host program acts as the user
// (Click, Slide, Type, Select, PressKey). Nothing is drawn.
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public abstract class BitControl : MonoBehaviour
{
	private static BitControl focused;

	private GUIContent content = NewContent();
	private bool visible = true;
	private bool enabledControl = true;
	private Color color = Color.white;
	private Rect position;

	public event MouseClickEventHandler MouseClick;
	public event MouseClickEventHandler MouseUp;
	public event FocusEventHandler FocusLost;
	public event KeyPressedEventHandler KeyPressed;

	public GUIContent Content
	{
		get { return content; }
		set { content = value ?? NewContent(); }
	}

	public string Text
	{
		get { return content.text; }
		set { content.text = value; }
	}

	public bool Visible
	{
		get { return visible; }
		set { visible = value; }
	}

	/// <summary>Bitverse's own flag: a disabled control is drawn greyed and takes no input.</summary>
	public bool Enabled
	{
		get { return enabledControl; }
		set { enabledControl = value; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public Rect Position
	{
		get { return position; }
		set { position = value; }
	}

	public Point Location
	{
		get { return new Point(position.x, position.y); }
		set { position = new Rect(value.X, value.Y, position.width, position.height); }
	}

	/// <summary>
	/// True when the control would be drawn: it is Visible, its component is enabled, its GameObject is
	/// active, and the control it sits in (the nearest BitControl up the Transform hierarchy: a group or
	/// its window) is shown too.
	/// </summary>
	public bool IsShown
	{
		get
		{
			if (!visible || !enabled || !gameObject.active)
			{
				return false;
			}
			BitControl parent = ParentControl;
			return parent == null || parent.IsShown;
		}
	}

	/// <summary>True when a user could use the control: it is shown, and it and every control it sits in are Enabled.</summary>
	public bool IsInteractive
	{
		get
		{
			if (!IsShown)
			{
				return false;
			}
			for (BitControl c = this; c != null; c = c.ParentControl)
			{
				if (!c.Enabled)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// The user clicks the control: it takes the focus (the control that had it raises FocusLost), then
	/// MouseUp and MouseClick are raised. Does nothing and returns false unless IsInteractive.
	/// </summary>
	public virtual bool Click()
	{
		if (!IsInteractive)
		{
			return false;
		}
		TakeFocus();
		if (MouseUp != null)
		{
			MouseUp(this, new MouseEventArgs());
		}
		if (MouseClick != null)
		{
			MouseClick(this, new MouseEventArgs());
		}
		return true;
	}

	/// <summary>The user presses a key while the control (a window) takes input: raises KeyPressed. False unless IsInteractive.</summary>
	public bool PressKey(KeyCode code)
	{
		if (!IsInteractive)
		{
			return false;
		}
		if (KeyPressed != null)
		{
			KeyPressed(this, new KeyPressedEventArgs(code));
		}
		return true;
	}

	/// <summary>Gives this control the keyboard focus; the control that had it raises FocusLost.</summary>
	protected void TakeFocus()
	{
		if (ReferenceEquals(focused, this))
		{
			return;
		}
		BitControl previous = focused;
		focused = this;
		if (!ReferenceEquals(previous, null) && previous != null && previous.FocusLost != null)
		{
			previous.FocusLost(previous, new FocusEventArgs());
		}
	}

	private BitControl ParentControl
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				BitControl c = t.GetComponent<BitControl>();
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}
	}

	private static GUIContent NewContent()
	{
		return new GUIContent();
	}
}

public class BitWindow : BitControl
{
	// Anchors the window to a part of the screen given as fractions of its width and height.
	public void SetAnchorsPercentage(Rect anchors)
	{
		Position = new Rect(anchors.x * Screen.width, anchors.y * Screen.height, anchors.width * Screen.width, anchors.height * Screen.height);
	}
}

public class BitGroup : BitControl
{
}

public class BitButton : BitControl
{
}

public class BitLabel : BitControl
{
}

public class BitTextField : BitControl
{
	/// <summary>The user types TEXT into the field (replacing what it held). False unless IsInteractive.</summary>
	public bool Type(string text)
	{
		if (!IsInteractive)
		{
			return false;
		}
		TakeFocus();
		Text = text;
		return true;
	}
}

public class BitPicture : BitControl
{
	private float rotationAngle;

	public Texture Image
	{
		get { return Content.image; }
		set { Content.image = value; }
	}

	/// <summary>Degrees the image is drawn rotated by.</summary>
	public float RotationAngle
	{
		get { return rotationAngle; }
		set { rotationAngle = value; }
	}
}

// A control with a value: ValueChanged is raised whenever Value changes, whether the user or the code changed it.
public abstract class BitValueControl<T> : BitControl
{
	private T value;

	public event ValueChangedEventHandler ValueChanged;

	public T Value
	{
		get { return value; }
		set
		{
			if (Equals(this.value, value))
			{
				return;
			}
			this.value = value;
			if (ValueChanged != null)
			{
				ValueChanged(this, new ValueChangedEventArgs(value));
			}
		}
	}
}

public class BitToggle : BitValueControl<bool>
{
	/// <summary>The user clicks the toggle: as BitControl.Click, then Value flips (raising ValueChanged).</summary>
	public override bool Click()
	{
		if (!base.Click())
		{
			return false;
		}
		Value = !Value;
		return true;
	}
}

public class BitHorizontalSlider : BitValueControl<float>
{
	/// <summary>The user drags the slider to VALUE (raising ValueChanged if it changes). False unless IsInteractive.</summary>
	public bool Slide(float value)
	{
		if (!IsInteractive)
		{
			return false;
		}
		TakeFocus();
		Value = value;
		return true;
	}
}

public class BitList : BitControl
{
	private readonly List<object> model = new List<object>();
	private readonly List<object> selection = new List<object>();
	private ItemRenderer renderer;

	/// <summary>Raised when the selection changes (also from SelectItem and ClearSelection); an empty Selection means none.</summary>
	public event SelectionChangedEventHandler<object> SelectionChanged;

	/// <summary>The list's items.</summary>
	public List<object> Model
	{
		get { return model; }
	}

	/// <summary>Fills the renderer of each item; without one an item shows as its ToString().</summary>
	public IPopulator Populator { get; set; }

	/// <summary>The selected items that are still in the model.</summary>
	public object[] SelectedItems
	{
		get
		{
			Prune();
			return selection.ToArray();
		}
	}

	/// <summary>Makes ITEM (an item of the model) the selection; raises SelectionChanged if that changes it.</summary>
	public void SelectItem(object item)
	{
		Prune();
		if (!model.Contains(item) || (selection.Count == 1 && Equals(selection[0], item)))
		{
			return;
		}
		selection.Clear();
		selection.Add(item);
		RaiseSelectionChanged();
	}

	/// <summary>Empties the selection; raises SelectionChanged (with an empty Selection) if there was one.</summary>
	public void ClearSelection()
	{
		Prune();
		if (selection.Count == 0)
		{
			return;
		}
		selection.Clear();
		RaiseSelectionChanged();
	}

	/// <summary>The user clicks the item at INDEX of the model (0-based). False unless IsInteractive and INDEX is in range.</summary>
	public bool Select(int index)
	{
		if (!IsInteractive || index < 0 || index >= model.Count)
		{
			return false;
		}
		TakeFocus();
		SelectItem(model[index]);
		return true;
	}

	/// <summary>The text the item at INDEX shows: what the Populator writes into its renderer, else the item's ToString().</summary>
	public string ItemText(int index)
	{
		object data = model[index];
		if (Populator == null)
		{
			return data == null ? string.Empty : data.ToString();
		}
		if (ReferenceEquals(renderer, null))
		{
			renderer = new ItemRenderer();
		}
		renderer.Content = null;
		Populator.Populate(renderer, data, index, selection.Contains(data));
		return renderer.Text;
	}

	private void Prune()
	{
		selection.RemoveAll(item => !model.Contains(item));
	}

	private void RaiseSelectionChanged()
	{
		if (SelectionChanged != null)
		{
			SelectionChanged(this, new SelectionChangedEventArgs<object>(selection.ToArray()));
		}
	}

	/// <summary>The control each item is drawn with; it lives on no GameObject.</summary>
	private sealed class ItemRenderer : BitControl
	{
	}
}
