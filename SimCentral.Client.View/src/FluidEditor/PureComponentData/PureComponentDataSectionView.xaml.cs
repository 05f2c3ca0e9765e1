/*
 * Code-behind for a user control that only loads its XAML-defined content and adds no event
 * handlers or other logic.
 */
using SimCentral.Client.ViewModel.FluidEditor;
using SimCentral.Client.ViewModel.FluidManager;
using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.View.FluidEditor.PureComponentData
{
    public partial class PureComponentDataSectionView : UserControl
    {
        public PureComponentDataSectionView() => InitializeComponent();
    }
}
