/*
 * Code-behind for a view that adds drop handling: text dropped onto an element is passed to that
 * element's profile item view model.
 */
using System.Windows;
using System.Windows.Controls;
using SimCentral.Client.ViewModel;
using SimCentral.Client.ViewModel.Trends;
using System;

namespace SimCentral.Client.Shell.View
{
    /// <summary>
    /// Interaction logic for ProfileItemsView.xaml
    /// </summary>
    public partial class ProfileItemsView : UserControl
    {
        public ProfileItemsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The drop is ignored when it carries no string data, or when the target element's
        /// DataContext is not a ProfileItemViewModel.
        /// </summary>
        void HandleVariableDrop(object sender, DragEventArgs e)
        {
            String strEntities = (string)e.Data.GetData(DataFormats.StringFormat);
            if (strEntities != null)
            {
                var VM = ((FrameworkElement)sender).DataContext as ProfileItemViewModel;
                if (VM != null)
                {
                    VM.AddVariableOnDrop(strEntities);
                }
            }
        }
    }
}
