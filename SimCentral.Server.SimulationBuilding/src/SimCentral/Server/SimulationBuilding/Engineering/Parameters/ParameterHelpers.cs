using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MoreLinq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using LibraryManager = SimCentral.Server.LibraryManagement.Managers.LibManager;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    /// <summary>
    /// Helper class.
    /// </summary>
    public static class ParameterHelpers
    {
        /// <summary>
        /// Updates the value to parameter.
        /// </summary>
        /// <param name="value">The value to be set.</param>
        /// <param name="parameter">The parameter to set to, which may be a true parameter,
        /// or an element parameter or an array misc parameter.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <param name="simulation">The simulation.</param>
        /// <param name="isBulkUpdate">Indicate if this is part of a bulk change. In bulk updates we do not do work that
        /// is inefficient to do repeatedly.</param>
        public static void UpdateParameterValue
            (
                string value,
                IParameterInstance parameter,
                string arrayElementName,
                ISimulationInternal simulation,
                bool isBulkUpdate = true
            )
        {
            // Values arrive as text and are parsed and checked per data type; input that fails a
            // check is dropped silently and leaves the parameter unchanged.
            switch (parameter.LmParameterDataType)
            {
                case LmParameterDataType.Number:
                    UpdateParameterValueForReal(parameter, value, arrayElementName, simulation);
                    break;

                case LmParameterDataType.Enumeration:
                    UpdateParameterValueForEnum(value, parameter, arrayElementName, simulation, ((ISimObject)parameter).Owner as IModelBase);
                    break;

                case LmParameterDataType.UnitOp:
                case LmParameterDataType.String:
                case LmParameterDataType.Link:
                    // Type references must resolve to a library child whose runtime type name
                    // equals the data type name, for example "Lib.Pump" for UnitOp.
                    if (IsValidTypeValue(parameter.LmParameterDataType, value, simulation))
                    {
                        parameter.UpdateInstanceValue
                            (
                                value,
                                false,
                                true,
                                arrayElementName,
                                simulation,
                                ((ISimObject)parameter).Owner as IModelBase
                            );
                    }

                    break;

                // It is used for specifying ranges or exception limits.
                case LmParameterDataType.Range:
                    parameter.UpdateInstanceValueBeforeSolve(value, simulation, (IModelBase)((ISimObject)parameter).Owner, arrayElementName);

                    break;

                case LmParameterDataType.Bool:
                    parameter.UpdateInstanceValueBeforeSolve(value, simulation, (IModelBase)((ISimObject)parameter).Owner, arrayElementName);

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Runs even when the value was rejected above, so globals are always resynced from the
            // parameter.
            simulation.GlobalsContainer.SyncGlobalParametersFrom(parameter);
        }

        /// <summary>
        /// Updates the parameter's value in simulation, and model if applicable
        /// here model is an instance of From/To Space  model, or substructure model.
        /// </summary>
        /// <param name="simulationInstance">simulation instance </param>
        /// <param name="model">The model.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="paramArrayIndex">Param array index.</param>
        /// <param name="paramValue">The parameter value.</param>
        public static void UpdateParameterValue(
            ISimulation simulationInstance,
            IModelInstance model,
            IParameterInstance parameter,
            string paramArrayIndex,
            object paramValue)
        {
            bool valueIsChanged;
            // The updates, history refresh and Dt handling all run inside one compiling activity,
            // and the solve runs after it ends.
            using (new CompilingActivity(simulationInstance))
            {
                valueIsChanged = parameter.UpdateInstanceValueBeforeSolve(
                    paramValue,
                    simulationInstance,
                    model,
                    paramArrayIndex);

                // Only whole-parameter changes sync globals; an array item change does not.
                if (string.IsNullOrEmpty(paramArrayIndex))
                {
                    simulationInstance.GlobalsContainer.SyncGlobalParametersFrom(parameter);
                }

                // If changing a unit operation parameter in dynamics mode, refresh history before solve
                if (parameter.LmParameterDataType == LmParameterDataType.UnitOp
                    && simulationInstance.CurrentSimulationMode == SimulationMode.Dynamics)
                {
                    simulationInstance.SimulationDynamic.RefreshHistory();
                }

                // If changing Dt in any simulation mode, refresh history configuration with new Dt value before solve
                if (parameter == simulationInstance.Dt)
                {
                    // A new Dt changes the history configuration, so it is rebuilt before the
                    // solve uses it.
                    HistoryLoader.AddDefaultHistoryConfiguration(simulationInstance);
                }
            }

            // Only solve when the value is changed by user
            if (valueIsChanged || simulationInstance.MainFlowsheet.IsDiagnosticOrSettingsParameter(parameter))
            {
                // Diagnostic or settings parameters always force a solve even when the value is
                // unchanged.
                simulationInstance.SetNeedsSolveAnalyzeForTopObject(true, true, false);
                simulationInstance.AnalyzeAndSolve(null, false, simulationInstance.MainFlowsheet);
            }
            else
            {
                // Nothing will trigger ValidateCustomMessages, here we manually validate
                // user custom messages
                simulationInstance.MainFlowsheet.ValidateCustomMessages();
            }
        }

        private static bool IsValidTypeValue(LmParameterDataType parameterDataType, string value, ISimulationInternal simulation)
        {
            var typeValue = value.Split('.');
            // Only "Library.Type" or "Solution.Library.Type" are accepted; for example "A.B.C.D"
            // gives four parts and is rejected.
            bool isInvalidTypeValue = typeValue.Length < 2 || typeValue.Length > 3;
            if (isInvalidTypeValue)
            {
                return false;
            }
            else
            {
                // The type name is always the last part, whichever form was used.
                var valueNameOnly = typeValue.Last();
                var libraryItem = GetLibrary(typeValue, (ISimulation)simulation);
                return libraryItem != null && libraryItem.TryGetChildByName(valueNameOnly, out var childObject) &&
                       childObject.GetType().Name.Equals(parameterDataType.ToString(), StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Gets library as specified in a string which has a format of "SolutionName.LibraryName.TypeName" or "LibraryName.TypeName".
        /// </summary>
        /// <param name="typeValue">The type value.</param>
        /// <param name="simulation">The simulation.</param>
        /// <returns>Null if not found, the library if found.</returns>
        public static ILibrary GetLibrary(IReadOnlyList<string> typeValue, ISimulation simulation)
        {
            switch (typeValue.Count)
            {
                case 3:
                    var solutionName = typeValue[0];
                    // A three-part reference must name this simulation and one of its libraries,
                    // compared ordinally, otherwise null is returned.
                    if (simulation.Name != solutionName || !simulation.Libraries.Any(lib => lib.Name.Equals(typeValue[1], StringComparison.Ordinal)))
                    {
                        return null;
                    }

                    var library = simulation.GetLibrary(typeValue[1]);
                    return library;
                default:
                    // Any other part count looks up the first part in the global library manager;
                    // callers here pass only two parts.
                    return LibraryManager.FetchLibrary(typeValue[0]);
            }
        }

        private static void UpdateParameterValueForEnum
            (
                string value,
                IParameterInstance parameter,
                string arrayElementName,
                ISimulationInternal sim = null,
                IModelInstance model = null
            )
        {
            // Values outside the enumeration list are ignored, and the comparison follows Contains
            // on the returned collection.
            if (parameter.GetParameterEnumValues().Contains(value))
            {
                parameter.UpdateInstanceValueBeforeSolve(value, sim, model, arrayElementName);
            }
        }

        private static void UpdateParameterValueForReal(IParameterInstance parameter, string value, string arrayElementName, ISimulationInternal simulation)
        {
            double intValue;
            // Parsing uses the invariant culture with all number styles, so "1,000.5" is read as
            // 1000.5 whatever the locale is.
            if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out intValue))
            {
                return;
            }

            // Convert the value from display unit to internal unit.
            var doubleValue = GetConvertedValue(parameter.InternalUnit, parameter.DisplayUnits, intValue, parameter.LmParameterType.ParameterType);
            parameter.UpdateInstanceValueBeforeSolve(doubleValue, simulation, (IModelBase)((ISimObject)parameter).Owner, arrayElementName);
        }

        private static double GetConvertedValue(string internalUnit, string displayUnit, double value, string varType)
        {
            if (!string.IsNullOrEmpty(internalUnit) && !string.IsNullOrEmpty(displayUnit))
            {
                // User values are in display units and are converted to internal units before
                // storing.
                return UomConverter.Convert(internalUnit, displayUnit, value, varType);
            }

            // If either unit is missing, the value is stored as entered without conversion.
            return value;
        }
    }
}
