/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout.
 */
namespace SimCentral.Client.Shell.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Plot axis configuration control.
    /// </summary>
    public partial class PlotAxisControl : System.Windows.Controls.UserControl
    {
        public PlotAxisControl()
        {
            // Loads the generated XAML content; without this call the control renders empty.
            this.InitializeComponent();
        }
    }
}
