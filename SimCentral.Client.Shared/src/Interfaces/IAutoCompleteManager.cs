/*
 * Describes an autocomplete service that attaches to a TextBox, matches text patterns against a
 * string data provider, and raises events on text change and dropdown close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Interfaces
{
    public interface IAutoCompleteManager 
    {
        event EventHandler OnTextChanged;
        event EventHandler OnDropDownClosed;
        IEnumerable<string> DataProvider { get; set; }
        bool Disabled { get; set; }
        bool AutoCompleting { get; }
        void AttachTextBox(TextBox textEditor);
        IEnumerable<string> GetItems(string textPattern);
        void DetachTextBox();
    }
}
