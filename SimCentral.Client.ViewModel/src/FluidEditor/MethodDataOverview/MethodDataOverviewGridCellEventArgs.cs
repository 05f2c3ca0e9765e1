/*
 * Passes, as read-only event data for an overview grid cell, the names of two components plus a
 * status text and its tooltip; StatusSource and StatusSourceTooltip take the constructor's status
 * and tooltip arguments.
 */
using System;

namespace SimCentral.Client.ViewModel.FluidEditor.MethodDataOverview
{
    public class MethodDataOverviewGridCellEventArgs : EventArgs
    {
        #region Constructors
        public MethodDataOverviewGridCellEventArgs(string firstComponentName, string secondComponentName, string status, string tooltip)
        {
            FirstComponentName = firstComponentName;
            SecondComponentName = secondComponentName;
            StatusSource = status;
            StatusSourceTooltip = tooltip;
        }
        #endregion Constructors

        #region Properties

        public string FirstComponentName { get; }

        public string SecondComponentName { get; }

        public string StatusSource { get; }               

        public string StatusSourceTooltip { get; }

        #endregion Properties
    }
}
