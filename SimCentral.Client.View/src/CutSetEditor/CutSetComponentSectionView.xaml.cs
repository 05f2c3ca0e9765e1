using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.ViewModel.CutSetEditor;

namespace SimCentral.Client.View.CutSetEditor
{
    /// <summary>
    /// The view of cut set comp section
    /// </summary>
    public partial class CutSetComponentSectionView : UserControl
    {
        private CutSetComponentController cutSetController;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CutSetComponentSectionView()
        {
            InitializeComponent();
            this.DataContextChanged += CutSetComponentSectionView_DataContextChanged;
        }

        /// <summary>
        /// Event handler for data context change
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">Event args for current event.</param>
        private void CutSetComponentSectionView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the data context disposes the controller so it no longer holds the view
            // model or the grid.
            if (DataContext == null)
            {
                cutSetController?.Dispose();
                cutSetController = null;
                return;
            }

            var cutSetEditorViewModel = (CutSetEditorViewModel) DataContext;

            // A cast failure throws here if the data context is not a CutSetEditorViewModel; a new
            // controller is made on every non-null change, after the previous one is disposed.
            cutSetController?.Dispose();
            cutSetController = new CutSetComponentController(cutSetEditorViewModel, ComponentsTableGrid);
        }
    }
}
