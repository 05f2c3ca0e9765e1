using System;
using System.Windows.Input;

namespace SimCentral.Client.View.CopyPaste
{
    /// <summary>
    /// Marks a command property of a grid plug-in as run on the given key gesture
    /// (XamGridCommandExtensions.PopulateFrom adds it to the grid's input bindings).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class GestureCommandAttribute : Attribute
    {
        public GestureCommandAttribute(ModifierKeys modifierKey, KeyStates keyState, Key key)
        {
            ModifierKey = modifierKey;
            KeyState = keyState;
            Key = key;
        }

        public ModifierKeys ModifierKey { get; }

        public KeyStates KeyState { get; }

        public Key Key { get; }
    }
}
