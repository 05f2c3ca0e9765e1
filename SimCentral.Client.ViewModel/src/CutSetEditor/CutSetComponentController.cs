using System.ComponentModel;

using Ixvoto.Utilities;

using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Grid;

using Syncfusion.Windows.Controls.Grid;

namespace SimCentral.Client.ViewModel.CutSetEditor
{
    /// <summary>
    ///  Cut set component grid controller.
    /// </summary>
    public class CutSetComponentController : GridController
    {
        #region private variables

        /// <summary>
        /// Read only Cut set editor view model
        /// </summary>
        private readonly CutSetEditorViewModel cutSetEditorViewModel;

        /// <summary>
        /// Read only cut set type
        /// </summary>
        private readonly ICutSetType cutSetType;

        #endregion

        #region constructors

        /// <summary>
        /// CutSetComponentController constructor
        /// </summary>
        public CutSetComponentController(CutSetEditorViewModel cutSetEditorViewModel, GridControl gridView)
            : base(gridView)
        {
            // The editor view model is held so its PropertyChanged subscription can be removed
            // again in Dispose.
            this.cutSetEditorViewModel = cutSetEditorViewModel;

            // Any property change on the editor triggers a resubscribe and a table refresh,
            // whatever the property name.
            this.cutSetEditorViewModel.PropertyChanged += this.CutSetEditorViewModelPropertyChanged;

            // The cut set type is captured once; the editor exposes it as a get-only property, so
            // it cannot be replaced later.
            this.cutSetType = cutSetEditorViewModel.CutSetType;

            // Subscribing here means later changes to ComponentNamesAggregateData refresh the grid
            // without the editor being involved.
            this.RegisterCutSetTypePropertyChanged();

            // The grid is filled once at construction so it shows data before any change event
            // arrives.
            this.RefreshTableData();
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets Table aggregate data
        /// </summary>
        public override TableAggregateData TableAggregateData => this.cutSetType.ComponentNamesAggregateData;

        #endregion

        #region private methods

        /// <summary>
        /// Cut set editor view model property changed event handler
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The Property changed event args</param>
        private void CutSetEditorViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription, so repeated editor changes
            // never stack handlers and refresh more than once per event.
            this.UnregisterCutSetTypePropertyChanged();
            this.RegisterCutSetTypePropertyChanged();

            this.RefreshTableData();
        }

        /// <summary>
        /// Registers cut set type property changed event
        /// </summary>
        private void RegisterCutSetTypePropertyChanged()
        {
            this.cutSetType.PropertyChanged += this.CutSetTypePropertyChanged;
        }

        /// <summary>
        /// Unregisters cut set type property changed event 
        /// </summary>
        private void UnregisterCutSetTypePropertyChanged()
        {
            this.cutSetType.PropertyChanged -= this.CutSetTypePropertyChanged;
        }

        /// <summary>
        /// Cut set type property change event handler
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The Property changed event args</param>
        private void CutSetTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the component-names aggregate feeds this grid; other cut set type changes are
            // ignored to avoid needless refreshes.
            if (e.PropertyName.Equals("ComponentNamesAggregateData", System.StringComparison.Ordinal))
            {
                this.RefreshTableData();
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Free all resources referenced by this object.
        /// </summary>
        public override void Dispose()
        {
            // Both subscriptions are removed after base disposal so neither source keeps this
            // controller alive.
            base.Dispose();

            this.UnregisterCutSetTypePropertyChanged();

            this.cutSetEditorViewModel.PropertyChanged -= this.CutSetEditorViewModelPropertyChanged;
        }

        #endregion
    }
}
