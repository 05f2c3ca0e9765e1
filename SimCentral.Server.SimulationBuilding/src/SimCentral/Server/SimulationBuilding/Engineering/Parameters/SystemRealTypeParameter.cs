/*
 * Holds a real-valued parameter that screens each new instance value: it must parse as a double
 * within MinValue and MaxValue, or the update is ignored.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using System;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    [Obsolete("Parameter design is deprecated in perf, replace with usage of NewCode.AbstractParameter")]
    public class SystemRealTypeParameter : Parameter
    {
        /// <summary>
        /// The base call receives the caller's original object, not the parsed double.
        /// </summary>
        public override void UpdateInstanceValue(object value, ISimulationInternal sim = null, IModelInstance model = null)
        {
            double newValue;
            // Unparseable input is dropped silently; parsing uses the current culture.
            if (Double.TryParse(value.ToString(), out newValue))
            {
                // Bounds are inclusive: with MinValue 0 and MaxValue 100, "100" is accepted and
                // "100.5" ignored.
                if (newValue >= Convert.ToDouble(this.MinValue) && newValue <= Convert.ToDouble(this.MaxValue))
                    base.UpdateInstanceValue(value, sim, model);
            }
        }

        /// <summary>
        /// Adds no state; owner and name go straight to the base constructor.
        /// </summary>
        public SystemRealTypeParameter(ISimObject owner, string name) : base(owner, name)
        {
        }

    }
}
