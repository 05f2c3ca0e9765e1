/*
 * Holds two settable in-progress markers for a simulation: a fluid-type change value typed as
 * object, and a copy-or-paste Boolean.
 */
using System;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public class InProgressContext :
        IInProgressContext
    {
        /// <inheritdoc />
        public object ChangeFluidTypeValueByUserIsInProgress { get; set; }
        /// <inheritdoc />
        public Boolean IsCopyOrPasteInProgress { get; set; }
    }
}
