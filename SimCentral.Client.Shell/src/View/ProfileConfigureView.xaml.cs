/*
 * Code-behind for a user control whose constructor only builds the view from its XAML markup, with
 * no further logic here.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;

namespace SimCentral.Client.Shell.View
{
    /// <summary>
    /// Interaction logic for ProfileConfigureView.xaml
    /// </summary>
    public partial class ProfileConfigureView : UserControl
    {
        public ProfileConfigureView()
        {
            InitializeComponent();
        }
    }
}
