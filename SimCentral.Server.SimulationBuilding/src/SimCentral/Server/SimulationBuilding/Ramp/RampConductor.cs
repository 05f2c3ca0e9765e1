using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.SimulationBuilding.Ramp
{
    /// <summary>
    /// Implements IRampConductor which is responsible for ramping variable value in case user 
    /// requests to ramp some variable explicitly. This class also provides all functionalities
    /// related to Ramping of variables and their bookkeeping.
    /// </summary>
    public class RampConductor : IRampConductor, IPreCalculatedValueProvider
    {
        /// <summary>
        /// Holds the ramp definitions keyed by variable and array index name.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<IVariableInstance, string>, IRampDefinition> rampDefinitions =
            new ConcurrentDictionary<Tuple<IVariableInstance, string>, IRampDefinition>();

        #region IRampConductor Properties

        /// <summary>
        /// Gets ramp definitions along with variable references as key.
        /// </summary>
        [NotNull]
        public IReadOnlyDictionary<Tuple<IVariableInstance, string>, IRampDefinition> RampDefinitions => rampDefinitions;

        /// <summary>
        /// Gets a value indicating whether to log RampVariable diagnostic messages.
        /// </summary>
        public bool DiagnosticsLoggingEnabled { get; private set; }
        #endregion
        
        #region IRampConductor Methods

        /// <summary>
        /// Adds a ramp to the specified variable with the given time span.
        /// </summary>
        /// <remarks>If the ramp time span is ZERO or LESS, then the variable is updated in the next update
        /// cycle.</remarks>
        /// <param name="timespan">The ramp time span.</param>
        /// <param name="timestep"> The current simulation time step.</param>
        /// <param name="variable">The variable upon which to apply the ramp.</param>
        /// <param name="targetValue">The target value to ramp the variable.</param>
        /// <param name="simulationTime">The simulation time at which the ramp is created.</param>
        /// <param name="arrayIndexName">Interpreter name for the specified array index.</param>
        public void AddRamp(double timespan, double timestep, [NotNull] IVariableInstance variable, double targetValue,
            double simulationTime, [CanBeNull] string arrayIndexName = null)
        {
            variable.ThrowIfNullArgument(nameof(variable));

            // A named array element is used only when the variable reports that element as
            // available. Otherwise the ramp starts from the scalar value, but the key still
            // carries the index name.
            double variableValue = !string.IsNullOrEmpty(arrayIndexName) && variable.IsElementAvailable(arrayIndexName)
                ? variable.GetArrayElementValue(arrayIndexName)
                : variable.Value;
            var rampDefinition = new RampDefinition(timespan, timestep, targetValue, variableValue, simulationTime);
            // A second ramp on the same variable and index replaces the first one rather than
            // adding alongside it.
            rampDefinitions[Tuple.Create(variable, arrayIndexName)] = rampDefinition;
            // Each new ramp refreshes the diagnostics flag from the owning simulation's solver
            // parameters, so the setting from the last AddRamp call applies to all ramps.
            this.DiagnosticsLoggingEnabled = IsDiagLogEnabled((ISimulation)variable.GetSimulation());
        }

        /// <summary>
        /// Clears all the ramp definitions.
        /// </summary>
        public void ClearRamps()
        {
            rampDefinitions.Clear();
        }

        /// <summary>
        /// Gets all the current ramp values in a Dictionary.
        /// </summary>
        /// <returns>A Dictionary of variable instance with current ramp value.</returns>
        public IDictionary<Tuple<IVariableInstance, string>, double> GetCurrentRampValues()
        {
            var rampValues = new Dictionary<Tuple<IVariableInstance, string>, double>();

            foreach (var rampDefinition in rampDefinitions)
            {
                IVariableInstance variableInstance = rampDefinition.Key.Item1;
                var arrayIndexName = rampDefinition.Key.Item2;

                // Ramps whose variable or element is no longer available are skipped here but not
                // removed.
                if (!variableInstance.IsVariableAvailable(arrayIndexName))
                {
                    continue;
                }

                var currentVariableValue = string.IsNullOrEmpty(arrayIndexName)
                    ? variableInstance.Value
                    : variableInstance.GetArrayElementValue(arrayIndexName);
                rampValues.Add(rampDefinition.Key, currentVariableValue);
            }

            return rampValues;
        }

        /// <summary>
        /// Applies ramp to variables to produce precalculated values to update before dynamic solve.
        /// </summary>
        /// <remarks>This method checks for variables that had ramp defined on them and updates
        /// these variables based on the current simulation time, calculated on a linear slope.</remarks>
        /// <param name="simulationTime">The time of the current simulation step.</param>
        /// <param name="timeStep">The time step of the current simulation step.</param>
        /// <returns>A list of the ramp keys whose variables were not ramped in this step.</returns>
        public IList<Tuple<IVariableInstance, string>> ApplyCalculatedValueForDynamic(double simulationTime,
            double timeStep)
        {
            var variableValuesToReset = new List<Tuple<IVariableInstance, string>>();
            // The ramp test uses the start time of this step, that is the simulation time minus
            // one time step.
            double juxtaposedSimTime = simulationTime - timeStep;

            // The entries are copied to an array first, because entries are removed from the
            // dictionary during the loop.
            foreach (var rampDefinition in rampDefinitions.ToArray())
            {
                IVariableInstance variableInstance = rampDefinition.Key.Item1;
                var arrayIndexName = rampDefinition.Key.Item2;
                IRampDefinition rampVariableDef = rampDefinition.Value;

                // This is a situation to remove the ramp definitions that are no longer available.
                if (!variableInstance.IsVariableAvailable(arrayIndexName))
                {
                    rampDefinitions.TryRemove(rampDefinition.Key, out _);
                }
                else if (rampVariableDef.CanRampVariable(juxtaposedSimTime, timeStep))
                {
                    var value = GetValue(timeStep, rampVariableDef, variableInstance, arrayIndexName);
                    variableInstance.UpdateValue(value, isSetByUser: true,
                        simulationMode: NextGenServices.Contract.ISimSessionService.Messages.SimulationMode.Dynamics,
                        arrayIndexName: arrayIndexName);
                    // ChangeVariable follows the value update so that the change is propagated for
                    // the same index.
                    variableInstance.ChangeVariable(arrayIndexName);
                    LogRampVariableDiagnosticMessage(simulationTime, timeStep, variableInstance, arrayIndexName, value);
                }
                else
                {
                    // A ramp that is no longer active is returned to the caller, not removed here.
                    // RemoveRampDefinitions removes those keys.
                    variableValuesToReset.Add(rampDefinition.Key);
                }
            }

            return variableValuesToReset;
        }

        /// <summary>
        /// Diagnostic msg to display the ramp value at a given time.
        /// </summary>
        /// <param name="simulationTime">Simulation time</param>
        /// <param name="timeStep">The time step of the current simulation step.</param>
        /// <param name="variableInstance">Ramp Variable Instance</param>
        /// <param name="arrayIndexName">Array Element Name</param>
        /// <param name="value">Ramp value</param>
        private void LogRampVariableDiagnosticMessage(double simulationTime, double timeStep,
            IVariableInstance variableInstance, [CanBeNull] string arrayIndexName, double value)
        {
            if (this.DiagnosticsLoggingEnabled)
            {
                var simulation = (ISimulation)variableInstance.GetSimulation();
                // The scalar message adds a "sec" unit after the time, and the array-element
                // message does not.
                simulation.SolnSimulation.Analyzable.Logger.AppendLog(string.IsNullOrEmpty(arrayIndexName)
                    ? $"Ramp Variable '{variableInstance.FlattenName()}' value changed to {value} for Sim time: {simulationTime.FormatTime()} sec with time-step: {timeStep}"
                    : $"Ramp Variable '{variableInstance.FlattenName()}[{arrayIndexName}]' value changed to {value} for Sim time: {simulationTime.FormatTime()} with time-step: {timeStep}",
                    "Dynamics", true);
            }
        }

        /// <summary>
        /// Diagnostic msg to display the ramp value when reset is done.
        /// </summary>
        /// <param name="variableInstance">Ramp Variable Instance</param>
        /// <param name="arrayIndexName">Array Element Name</param>
        /// <param name="value">Ramp value</param>
        private void LogResetRampVariableDiagnosticMessage([NotNull] IVariableInstance variableInstance,
            [CanBeNull] string arrayIndexName, double value)
        {
            if (this.DiagnosticsLoggingEnabled)
            {
                var simulation = (ISimulation)variableInstance.GetSimulation();
                simulation.SolnSimulation.Analyzable.Logger.AppendLog(string.IsNullOrEmpty(arrayIndexName)
                    ? $"Reset Ramp Variable '{variableInstance.Name}' value to {value}"
                    : $"Reset Ramp Variable '{variableInstance.Name}[{arrayIndexName}]' value to {value}",
                        "Dynamics", true);

            }
        }

        /// <summary>
        /// Removes the ramp definions from the ramped variable list.
        /// </summary>
        /// <param name="rampDefinitionsKeys">Keys to the ramp to be removed.</param>
        public void RemoveRampDefinitions([NotNull] IList<Tuple<IVariableInstance, string>> rampDefinitionsKeys)
        {
            // This process will remove all the variables from the ramped variables collection.
            foreach (var key in rampDefinitionsKeys)
            {
                rampDefinitions.TryRemove(key, out _);
            }
        }

        /// <summary>
        /// Reset the value of all previously ramped variables to just before the ramping initialization.
        /// </summary>
        /// <param name="simulation">Simulation instance containing these ramped variables.</param>
        /// <param name="rampValues">Dictionary containing IVariableInstance to reset value along with the ramp value.</param>
        public void ResetRampVariableValues(ISimulationInternal simulation, IDictionary<Tuple<IVariableInstance, string>, double> rampValues)
        {
            if (rampValues != null)
            {
                var simulationObject = (ISimulation)simulation;
                foreach (var rampValue in rampValues)
                {
                    IVariableInstance variableInstance = rampValue.Key.Item1;
                    var arrayIndexName = rampValue.Key.Item2;
                    var rampUpdatedValue = rampValue.Value;
                    // The stored values are written back in dynamic mode, and the flattened model
                    // is updated only when an analyzable model exists.
                    variableInstance.UpdateValue(rampUpdatedValue, isSetByUser: true, simulationMode: NextGenServices.Contract.ISimSessionService.Messages.SimulationMode.Dynamics, arrayIndexName: arrayIndexName);
                    if (simulationObject.SolnSimulation.Analyzable != null)
                    {
                        simulationObject.UpdateFlattenedModelForVariableChange(variableInstance,
                        simulationObject.SolnSimulation.Analyzable, "Value", arrayIndexName);
                    }
                    this.LogResetRampVariableDiagnosticMessage(variableInstance, arrayIndexName, rampUpdatedValue);
                }
            }
        }

        /// <summary>
        /// Computes the current value by adding a small value to the variable value
        /// </summary>
        /// <param name="timeStep">current time step</param>
        /// <param name="rampDefinition">RampDefinition</param>
        /// <param name="variableInstance">Variable Instance</param>
        /// <param name="arrayIndexName">Array Element Name</param>
        /// <returns>Ramp Value</returns>
        private static double GetValue(double timeStep, [NotNull] IRampDefinition rampDefinition,
            [NotNull] IVariableInstance variableInstance, string arrayIndexName)
        {
            var value = string.IsNullOrEmpty(arrayIndexName) 
                ? variableInstance.Value 
                : variableInstance.GetArrayElementValue(arrayIndexName);

            // The step is rate times time step. For example, ramping from 10 to 20 over 5 s gives
            // 2 per second, and with a 0.5 s step each update adds 1.
            var variationInValue = rampDefinition.ChangeInValuePerSec * timeStep;
            // When the value is within one step (plus epsilon) of the target, it snaps to the
            // target so it never overshoots.
            value = value.IsCloseTo(rampDefinition.TargetValue, Math.Abs(variationInValue) + rampDefinition.Epsilon)
                ? rampDefinition.TargetValue
                : (value + variationInValue);

            return value;
        }

        /// <summary>
        /// Method to check if we need to log diagnostics.
        /// </summary>
        /// <param name="simulation">simulation - Which has solver parameters to decide on diagnostics.</param>
        /// <returns>True to log diagnostics, otherwise False.</returns>
        private static bool IsDiagLogEnabled(ISimulation simulation)
        {
            bool diagnosticsLoggingEnabled = false;
            // Diagnostics are on only when the DiagLogging solver parameter exists and is
            // positive. A null simulation or a missing parameter leaves them off.
            if (simulation != null && ((ISimulationInternal)simulation).SolverSettings.GetSolverParameters(false, true).TryGetSolverParameterValue(
                "DiagLogging", out double diagLogOutput))
            {
                diagnosticsLoggingEnabled = diagLogOutput > 0;
            }

            return diagnosticsLoggingEnabled;
        }

        #endregion IRampConductor Methods
    }
}
