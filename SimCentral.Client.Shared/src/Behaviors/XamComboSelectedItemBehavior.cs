/*
 * Keeps, in one static string shared by every instance, the text of the drop-down entry last
 * picked by a left mouse press on a TextBlock or by Return on a ComboBoxItem.
 * XamComboFocusBehavior compares it with its stored value when the drop-down closes, then sets it
 * back to null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SimCentral.Client.Shared.Behaviors
{
    public class XamComboSelectedItemBehavior
    {
        public static string SelectedItem { get; set; }

        public void OnTxtNameMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBlock)
            {
                SelectedItem = (e.OriginalSource as TextBlock).Text;
            }
        }

        public void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            // Return pressed on anything other than a ComboBoxItem leaves SelectedItem unchanged.
            ComboBoxItem item = e.OriginalSource as ComboBoxItem;
            if (item != null)
            {
                SelectedItem = item.Content.ToString();
            }
        }
    }
}
