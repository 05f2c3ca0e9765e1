/*
 * Code-behind for a user control whose constructor only loads the layout and bindings defined in
 * its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Editors.Events;

namespace SimCentral.Client.Shell.View
{
    /// <summary>
    /// Interaction logic for ProfileAxisControl.xaml
    /// </summary>
    public partial class ProfileAxisControl : UserControl
    {
        public ProfileAxisControl()
        {
            InitializeComponent();
        }
    }
}
