/*
 * Extends the combo editor so that its laid-out size is exposed as bindable PanelWidth and
 * PanelHeight values. These are refreshed from ActualWidth and ActualHeight on every SizeChanged
 * event, and both read 0 until the first layout.
 */
using System.Windows;
using System.Windows.Controls;

using Infragistics.Windows.Editors;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace SimCentral.Client.Shared.Controls
{
    public class CustomComboEditor : XamComboEditor
    {
        public CustomComboEditor()
        {
            this.SizeChanged += AutoCompleteTextBoxSizeChanged;
        }

        /// <summary>
        /// The sender is ignored; the handler reads this instance's own ActualHeight and
        /// ActualWidth, which layout has already updated when the event fires.
        /// </summary>
        private void AutoCompleteTextBoxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.PanelHeight = this.ActualHeight;
            this.PanelWidth = this.ActualWidth;
        }

        /// <summary>
        /// Uses a double default of 0.0 so it matches the registered type.
        /// </summary>
        public static readonly DependencyProperty PanelWidthProperty =
            DependencyProperty.Register("PanelWidth", typeof(double), typeof(CustomComboEditor), new PropertyMetadata(0.0));

        public double PanelWidth
        {
            get { return (double)GetValue(PanelWidthProperty); }
            set { SetValue(PanelWidthProperty, value); }
        }

        public static readonly DependencyProperty PanelHeightProperty =
            DependencyProperty.Register("PanelHeight", typeof(double), typeof(CustomComboEditor), new PropertyMetadata(0.0));

        public double PanelHeight
        {
            get { return (double)GetValue(PanelHeightProperty); }
            set { SetValue(PanelHeightProperty, value); }
        }
    }
}
