using System;
using System.Windows.Input;

namespace SimCentral.Client.SimEditor
{
	/// <summary>
	/// Marks a command property of a view model as run by the canvas on the given key gesture
	/// (<see cref="ViewExtensions"/> adds it to the diagram's <c>CommandManager</c>).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	internal sealed class GestureCommandAttribute : Attribute
	{
		public ModifierKeys ModifierKey { get; }

		public KeyStates KeyState { get; }

		public Key Key { get; }

		public GestureCommandAttribute(ModifierKeys modifierKey, KeyStates keyState, Key key)
		{
			this.ModifierKey = modifierKey;
			this.KeyState = keyState;
			this.Key = key;
		}
	}
}
