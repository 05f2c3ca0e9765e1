/*
 * Immutable menu-entry data that each context-menu plugin hands to XamContextMenuManager, which
 * copies it onto a grid menu item.
 */
using System.Windows.Input;

namespace SimCentral.Client.View.CopyPaste
{
    public class ContextMenuItem : IContextMenuItem
    {
        public ContextMenuItem(string header, string tooltip, ICommand command, object commandParameter)
        {
            Header = header;
            Tooltip = tooltip;
            Command = command;
            CommandParameter = commandParameter;
        }

        /// <summary>
        /// The four-argument constructor leaves InputGestureText null, and the menu builder then
        /// skips setting shortcut text.
        /// </summary>
        public ContextMenuItem(string header, string inputGestureText, string tooltip, ICommand command, object commandParameter) : this(header, tooltip, command, commandParameter)
        {
            InputGestureText = inputGestureText;
        }

        public string Header { get; }
        public string InputGestureText { get; }
        public string Tooltip { get; }
        public ICommand Command { get; }
        public object CommandParameter { get; }
    }
}
