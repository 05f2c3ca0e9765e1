/*
 * Extends the text editor so that its laid-out size is exposed as bindable PanelWidth and
 * PanelHeight values. These are refreshed from ActualWidth and ActualHeight on every SizeChanged
 * event, and both read 0 until the first layout.
 */
using System.Windows;

using Infragistics.Windows.Editors;

namespace SimCentral.Client.Shared.Controls
{
    /// <remarks>
    /// Some of these changes cannot be made xaml, hence the custom Control.
    /// </remarks>
    public class CustomTextEditor : XamTextEditor
    {
        public CustomTextEditor()
        {
            this.SizeChanged += AutoCompleteTextBoxSizeChanged;
        }

        /// <summary>
        /// Copying the read-only layout sizes into dependency properties makes them available to
        /// bindings after each resize.
        /// </summary>
        private void AutoCompleteTextBoxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.PanelHeight = this.ActualHeight;
            this.PanelWidth = this.ActualWidth;
        }

        /// <summary>
        /// The 0.0 default holds until the first SizeChanged event sets the real width.
        /// </summary>
        public static readonly DependencyProperty PanelWidthProperty =
            DependencyProperty.Register("PanelWidth", typeof(double), typeof(CustomTextEditor), new PropertyMetadata(0.0));

        public double PanelWidth
        {
            get { return (double)GetValue(PanelWidthProperty); }
            set { SetValue(PanelWidthProperty, value); }
        }

        public static readonly DependencyProperty PanelHeightProperty =
            DependencyProperty.Register("PanelHeight", typeof(double), typeof(CustomTextEditor), new PropertyMetadata(0.0));

        public double PanelHeight
        {
            get { return (double)GetValue(PanelHeightProperty); }
            set { SetValue(PanelHeightProperty, value); }
        }

    }
}
