using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using static SimCentral.Server.Shared.SimObject;

namespace SimCentral.Server.SimulationBuilding.Ramp
{
    /// <summary>
    /// Implements IRampDefinition and provides the information about the ramp information with variable.
    /// </summary>
    public class RampDefinition : IRampDefinition
    {
        #region IRampDefinition Properties
        /// <summary>
        /// Gets the epsilon value, which is the smallest value by which target and current value for
        /// the variable to be ramped can differ.
        /// </summary>
        public double Epsilon { get; }

        /// <summary>
        /// Gets the time span.
        /// </summary>
        public double TimeSpan { get; }

        /// <summary>
        /// Gets the target value.
        /// </summary>
        public double TargetValue { get; }

        /// <summary>
        /// Gets the change in value per second.
        /// </summary>
        public double ChangeInValuePerSec { get; }

        /// <summary>
        /// Gets the variable value.
        /// </summary>
        public double VariableValue { get; }

        /// <summary>
        /// The time at which the variable should reach the target value.
        /// </summary>
        public double TargetRampTime { get; }

        /// <summary>
        /// Gets the periodic time interval over which the value of the variable is incremented.
        /// This should be equal to (or) more than the user defined time period (or) the simulation time step.
        /// </summary>
        public double TimeInterval { get; }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RampDefinition"/> class.
        /// </summary>
        /// <param name="timespan">The time span in seconds.</param>
        /// <param name="timestep">The current solver time step.</param>
        /// <param name="targetValue">The target value.</param>
        /// <param name="variableValue">The variable value.</param>
        /// <param name="currentSimulationTime">The current simulation time at which the ramp definition is created.</param>
        public RampDefinition(double timespan, double timestep, double targetValue, double variableValue, double currentSimulationTime)
        {
            // A negative time span is rejected. A time span of zero is allowed and becomes one
            // time step through TimeInterval.
            if (timespan < 0)
            {
                throw new ArgumentException("Ramp time period should be non negative numeric value.");
            }

            TimeSpan = timespan;
            // The interval is at least one time step, so the rate below never divides by zero
            // unless both the time span and the time step are zero.
            TimeInterval = Math.Max(timespan, timestep);
            TargetValue = targetValue;
            VariableValue = variableValue;
            // For example, moving from 10 to 20 with a 5 s interval gives a rate of 2 per second.
            ChangeInValuePerSec = (TargetValue - VariableValue) / TimeInterval;
            TargetRampTime = currentSimulationTime + TimeInterval;
            // Epsilon is capped at 1e-6 and shrinks with small changes. For example, a change of
            // 0.5 gives 5e-7.
            Epsilon = Math.Min(1e-6, 1e-6 * Math.Abs(TargetValue - VariableValue));
        }
        #endregion
        #region IRampDefinition methods

        /// <summary>
        /// Checks if ramp variable is ready to be ramped based on value and simulation time provided.
        /// </summary>
        /// <param name="currentSimulationTime">The current simulation time.</param>
        /// <param name="timeStep">The time Step.</param>
        /// <returns>True, if variable can be ramped at the specified time, otherwise false.</returns>
       public bool CanRampVariable(double currentSimulationTime, double timeStep)
        {
            // For variable not at its target value && the current simulation time step is greater than the target ramp time
            double additionalTimeNeededForRamping = TargetRampTime - currentSimulationTime;

            // If the additional time needed for ramping is greater than the Epsilon value then the variable needs to be ramped.
            // If the additional time needed for ramping is negative which means  the variable would take more time than the given time span to reach the target value.
            // If the current simulation time is equal to the time step, then the variable needs to be ramped
            return additionalTimeNeededForRamping > Epsilon
                   || Math.Abs(currentSimulationTime - timeStep) < Epsilon;
        }

        #endregion
    }
}
