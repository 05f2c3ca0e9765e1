namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    using System.Globalization;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;

    /// <summary>
    /// Helper methods for model drag warning
    /// </summary>
    public static class ModelDragWarningHelper
    {
        /// <summary>
        /// Gets the model warning for drag on fluid editor window.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="simulation">The simulation.</param>
        /// <returns>The warning to show.</returns>
        public static string GetModelWarningTooltipOnDrag(ISimObject library, ISimObject simulation)
        {
            // The drop handlers pass the dragged model's owner and the flowsheet's owner as they are.
            return GetModelWarningTooltipOnDrag(library as ILibrary, simulation as ISimulation);
        }

        public static string GetModelWarningTooltipOnDrag(ILibrary library, ISimulation simulation)
        {
            library.ThrowIfNullArgument("library");
            simulation.ThrowIfNullArgument("simulation");

            // A warning appears only when the library's flag for the current mode is set. The text
            // then names whichever of the other two modes have their flags clear.
            CommonConstants.SimulationMode currentSimulationMode = simulation.CurrentSimulationMode;

            switch (currentSimulationMode)
            {
                case CommonConstants.SimulationMode.Process:
                    if (library.ModelDragDropWarningModes.Process)
                    {
                        return ModelDragWarningHelper.GetTooltip(
                            library.ModelDragDropWarningModes.FluidFlow,
                            library.ModelDragDropWarningModes.Dynamics,
                            CommonConstants.SimulationMode.FluidFlow.ToDescription(),
                            CommonConstants.SimulationMode.Dynamics.ToDescription());
                    }

                    return string.Empty;
                case CommonConstants.SimulationMode.FluidFlow:
                    if (library.ModelDragDropWarningModes.FluidFlow)
                    {
                        return ModelDragWarningHelper.GetTooltip(
                            library.ModelDragDropWarningModes.Process,
                            library.ModelDragDropWarningModes.Dynamics,
                            CommonConstants.SimulationMode.Process.ToDescription(),
                            CommonConstants.SimulationMode.Dynamics.ToDescription());
                    }

                    return string.Empty;
                case CommonConstants.SimulationMode.Dynamics:
                    if (library.ModelDragDropWarningModes.Dynamics)
                    {
                        return ModelDragWarningHelper.GetTooltip(
                            library.ModelDragDropWarningModes.Process,
                            library.ModelDragDropWarningModes.FluidFlow,
                            CommonConstants.SimulationMode.Process.ToDescription(),
                            CommonConstants.SimulationMode.FluidFlow.ToDescription());
                    }

                    return string.Empty;
                // Modes other than these three never produce a warning.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the tooltip.
        /// </summary>
        /// <param name="firstMode">if set to <c>true</c> [first mode].</param>
        /// <param name="secondMode">if set to <c>true</c> [second mode].</param>
        /// <param name="firstModeName">Name of the first mode.</param>
        /// <param name="secondModeName">Name of the second mode.</param>
        /// <returns>The tool-tip message.</returns>
        private static string GetTooltip(bool firstMode, bool secondMode, string firstModeName, string secondModeName)
        {
            // With both other modes unflagged, both names are listed. Otherwise only the unflagged
            // one is named. For example, firstMode true and secondMode false names secondModeName.
            if (!firstMode && !secondMode)
            {
                return string.Format(CultureInfo.CurrentCulture, SimEditorResources.ModelWarningForTwoModes, firstModeName, secondModeName);
            }
            else
            {
                // This branch is also reached when both flags are true, and then it names
                // firstModeName.
                return string.Format(CultureInfo.CurrentCulture, SimEditorResources.ModelWarningForSingleMode, firstMode ? secondModeName : firstModeName);
            }
        }
    }
}
