/*
 * Code-behind for a WPF user control whose content is defined by its paired XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// See View/FlowsheetEquationView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class FlowsheetEquationView : UserControl
    {
        public FlowsheetEquationView()
        {
            // Loads the XAML-declared elements into this control.
            InitializeComponent();
        }
    }

}
