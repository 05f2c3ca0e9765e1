using System;
using Ixvoto.Utilities.ThermoData;
using SimCentral.Client.DataServices.DataModel;
using Color = System.Windows.Media.Color;

namespace SimCentral.Client.ViewModel.FluidEditor.BinaryInteractionParameter
{
    #region Imports

    #endregion

    /// <summary>
    /// Defines the functionality of data tab for BipDataGridController
    /// </summary>
    public interface IBipDataGridController
    {
        #region Public Methods

        /// <summary>
        /// Populates the dynamic column headers based on selected properties.
        /// </summary>
        void PopulateGridColumnHeaders();

        /// <summary>
        /// Invokes on Binary Interaction Parameter cell editor calls
        /// on SetBipParameterValue on method view model
        /// </summary>
        /// <param name="args">
        /// The overview grid cell event arguments.
        /// </param>
        /// <param name="methodName">
        /// The name of chosen thermal method
        /// </param>
        void AddBinaryParameterDetails(MethodDataOverview.MethodDataOverviewGridCellEventArgs args, string methodName);

        /// <summary>
        /// Add the binary parameters
        /// </summary>
        void AddBinaryParameters();

        /// <summary>
        /// Renewing the saved methods icons source
        /// </summary>
        /// <param name="sourceInteractionOverview">method object</param>
        /// <param name="firstComponentName">first fluid component</param>
        /// <param name="secondComponentName">second fluid component</param>
        /// <returns>tuple contains method name and its source</returns>
        Tuple<string, string> UpdateSourceIconInCache(BinaryInteractionOverview sourceInteractionOverview, string firstComponentName, string secondComponentName);

        /// <summary>
        /// Update row value in BIP grid on changing fluid component properties and readds with new value.
        /// </summary>
        /// <param name="methodName">
        /// The name of chosen thermal method
        /// </param>
        void RefreshGridOnFluidComponentPropertyChange(string methodName);

        /// <summary>
        /// Refresh the data grid on fluid component update.
        /// </summary>
        /// <param name="objectId">objectId to be updated</param>
        /// <param name="componentUpdatedName">component name to be updated</param>
        /// <param name="methodName">
        /// The name of chosen thermal method
        /// </param>
        void RefreshGridOnFluidComponentNameChange(long objectId, string componentUpdatedName, string methodName);

        /// <summary>
        /// Refresh the data grid.
        /// </summary>
        /// <param name="methodName">
        /// The name of chosen thermal method
        /// </param>
        void RefreshGrid(string methodName);

        /// <summary>
        /// Refresh the data grid on fluid component removal.
        /// </summary>
        /// <param name="removedComponentName">Removed component name</param>
        /// <param name="methodName">
        /// The name of chosen thermal method
        /// </param>
        void RefreshGridOnFluidComponentRemoval(string methodName, string removedComponentName);

        /// <summary>
        /// Refresh the data grid on fluid component reordering
        /// </summary>
        /// <param name="methodName">
        /// The name of chosen thermal method
        /// </param>
        void RefreshGridOnFluidComponentReorder(string methodName);

        /// <summary>
        /// Act on changes related to henry solute cell change
        /// </summary>
        /// <param name="methodName">method name</param>
        /// <param name="fluidComponentName">fluid component name which is being changed</param>
        void ActOnHSoluteChange(string methodName, string fluidComponentName);

        /// <summary>
        /// Removes the invalid rows from the overview grid.
        /// </summary>
        /// <param name="methodName">
        /// method name.
        /// </param>
        void RemoveInvalidRowsOnUseHenryLawCheck(string methodName);

        /// <summary>
        /// Cleans up this instance.
        /// </summary>
        void CleanUp();

        /// <summary>
        /// This takes no parameters, unlike the refresh members that take a method name. The
        /// controller therefore has to hold which row was last selected, and it clears that row's
        /// highlight from its own state.
        /// </summary>
        void RemoveHighlightForLastSelectedRow();

        #endregion
    }
}
