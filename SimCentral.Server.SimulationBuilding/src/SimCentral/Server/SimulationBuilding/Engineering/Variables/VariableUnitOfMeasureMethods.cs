/*
 * Sets a variable's default display unit from the unit slate of the simulation that owns it.
 */
#region Using Directives

using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Shared_ISimObject = SimCentral.Server.Shared.ISimObject;

#endregion

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    public static class VariableUnitOfMeasureMethods
    {
        /// <summary>
        /// Does nothing when the owner or the variable type is null, or when the owner's top object
        /// is not a Simulation. With the "No Slate" slate the internal unit becomes the default;
        /// otherwise the slate's unit for this variable type is used.
        /// </summary>
        public static void ApplyDisplayUnits(IVariableInstance variable, Shared_ISimObject owner, string variableType)
        {
            if (owner == null || variableType == null)
            {
                return;
            }

            var sim = owner.TopObject as Simulation;

            if (sim == null)
            {
                return;
            }

            if (sim.CurrentSlateName == "No Slate")
            {
                // The units-of-measure default and DefaultUnit are set together here and below, so
                // the two agree whenever this method changes them.
                variable.UnitsOfMeasure.TheDefault = variable.InternalUnit;
                variable.DefaultUnit = variable.InternalUnit;
                return;
            }

            var displayUnits = sim.GetDisplayUnitsFromSlate(variableType);

            // A slate with no unit for this variable type returns null here, and the variable
            // keeps its current default.
            if (displayUnits != null)
            {
                variable.UnitsOfMeasure.TheDefault = displayUnits;
                variable.DefaultUnit = displayUnits;
            }
        }
    }
}
