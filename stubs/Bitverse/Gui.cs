// Stand-in for the Bitverse Unity GUI library, written from its callers in src/:
// the event handlers, their arguments and the small helper types of Bitverse.Unity.Gui.
using System;
using UnityEngine;

namespace Bitverse.Unity.Gui
{
	public delegate void MouseClickEventHandler(object sender, MouseEventArgs e);

	public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

	public delegate void SelectionChangedEventHandler<T>(object sender, SelectionChangedEventArgs<T> e);

	public delegate void FocusEventHandler(object sender, FocusEventArgs e);

	public delegate void KeyPressedEventHandler(object sender, KeyPressedEventArgs e);

	public class MouseEventArgs : EventArgs
	{
	}

	public class ValueChangedEventArgs : EventArgs
	{
		public ValueChangedEventArgs(object value) { Value = value; }

		/// <summary>The control's new value (a bool for a toggle, a float for a slider).</summary>
		public object Value { get; private set; }
	}

	public class SelectionChangedEventArgs<T> : EventArgs
	{
		public SelectionChangedEventArgs(T[] selection) { Selection = selection; }

		/// <summary>The items selected after the change; empty when the selection was cleared.</summary>
		public T[] Selection { get; private set; }
	}

	public class FocusEventArgs : EventArgs
	{
	}

	public class KeyPressedEventArgs : EventArgs
	{
		public KeyPressedEventArgs(KeyCode code) { Code = code; }

		public KeyCode Code { get; private set; }
	}

	/// <summary>Fills a list's item renderer from one item of the list's model.</summary>
	public interface IPopulator
	{
		void Populate(BitControl renderer, object data, int index, bool selected);
	}

	public struct Point
	{
		public float X;
		public float Y;

		public Point(float x, float y) { X = x; Y = y; }

		public override string ToString() { return "(" + X + ", " + Y + ")"; }
	}
}
