using System.Windows.Controls;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>Text box helpers for editing in place.</summary>
    public static class TextBoxExtensions
    {
        /// <summary>Gives the text box the keyboard focus and selects its whole text.</summary>
        public static void SelectAllText(this TextBox textBox)
        {
            textBox.Focus();
            textBox.SelectAll();
        }
    }
}
