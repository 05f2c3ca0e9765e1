/*
 * Serves scripted reads and writes of named parameters on a simulation's main flowsheet. Requests
 * reach UpdateParameterValue or ReadParameterValue through the base class's method-name dispatch.
 * Each takes a simulation lock (write for update, read for read), splits off a trailing bracketed
 * element name when there is one, and looks the parameter up. An update normalises and checks the
 * value with ValidateParameterValue, writes it through ParameterHelpers, starts a save and reports
 * the solve state; a name that is not a parameter but is a flowsheet variable goes to
 * VariableManager's shared setter instead. Reads format the stored value and can convert Float
 * values into a requested unit.
 */
namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using JetBrains.Annotations;
    using NewCode;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.FrontEnd.DirectAccessImplementation;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using static DirectAccessMethodAttribute;
    using static NextGenServices.Contract.ISimSessionService.Messages.StatusMsg;
    using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;

    /// <summary>
    /// Exported to MEF as an IDirectAccessManager with a shared creation policy, so one instance
    /// serves every request in the container; the class keeps no per-request fields.
    /// </summary>
    [Export(typeof(IDirectAccessManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ParameterManager : SimulationBasedDirectAccessManager
    {
        /// <summary>
        /// Builds the method-name table once per instance through
        /// DirectAccessMethodAttribute.Discover; the base class looks request.MethodName up in this
        /// table, so only methods that end up in it can be called.
        /// </summary>
        [ImportingConstructor]
        public ParameterManager() => RequestProcessors = DirectAccessMethodAttribute.Discover(this);

        /// <summary>
        /// Read-only after construction; each entry pairs the definition whose StopIntegrating and
        /// UndoRedo flags the base class applies with the delegate it awaits.
        /// </summary>
        protected override IReadOnlyDictionary<string, (IDirectAccessMethodDefinition methodDefinition, Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>> executeDirectAccessMethod)> RequestProcessors { get; }

        /// <summary>
        /// Update value of a parameter
        /// </summary>
        /// <param name="session">simulation session</param>
        /// <param name="request">name of the method and parameter required are parameter name, value and unit</param>
        /// <param name="sim">a simulation instance</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [NotNull]
        [DirectAccessMethod(stopIntegrating: false, undoRedo: UndoRedoWorkFlow.DoNothing)]
        public Task<DirectAccessMethodReturnValue> UpdateParameterValue(ISimSessionInternal session, [NotNull] Request request, ISimulation sim, CancellationToken cancellationToken)
        {
            // extract out the required parameters and convert their types
            ApiValidator.ValidateForString(request.Parameters[1], out var varName, "parameter");
            // Index 0 was already consumed by the base class as the simulation name, so the
            // request needs at least three entries here. The value stays an untyped object because
            // its expected type depends on what the name resolves to. Validation of the name above
            // runs outside the try block, so its exceptions reach the caller instead of becoming
            // an error response.
            var varValue = request.Parameters[2];

            // The write lock covers lookup, validation, update and the start of the save; leaving
            // the using block releases it on every return path, including the early error returns.
            using (var locker = new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim))
            {
                // ArgumentException is caught before Exception so argument failures get the
                // 'Parameter update failed' prefix and everything else the 'Unexpected error' one;
                // both are logged and returned as error responses rather than thrown.
                try
                {
                    // Stays empty for a plain name, so the update targets the whole parameter
                    // rather than one array element.
                    string elementName = string.Empty;
                    if (varName.EndsWith(']'))
                    {
                        // Called only for names ending in ']'. The returned part is later used as
                        // an element's display index name, and varName may be rewritten through
                        // ref, so the lookups below use whatever the parser leaves there.
                        elementName = SimObjectNameParser.GetElementName(varName, ref varName);
                    }

                    // Parameters are searched first, so a name that is both a parameter and a
                    // variable is always treated as a parameter.
                    IParameterInstance parameter = ((IFlowsheet)sim.MainFlowsheet).FindParameter(varName);
                    if (parameter == null)
                    {
                        // Fallback for names that are not parameters, so an update request can
                        // also set a flowsheet variable.
                        var variable = ((IFlowsheet)sim.MainFlowsheet).FindVariable(varName);
                        if (variable != null)
                        {
                            // Variables take doubles only; the text is checked first so a bad
                            // value becomes an error response instead of a conversion exception.
                            if (!DataTypeUtilities.IsValidDoubleValue(varValue.ToString()))
                            {
                                return Task.FromResult(ReturnHelper.AsError($"Invalid value for variable '{varName}': {varValue}"));
                            }

                            // Uses VariableManager's shared static setter with null units. That
                            // setter does its own save and status reporting and takes no lock of
                            // its own, so it relies on the write lock held here.
                            return VariableManager.SetVariableValue(sim, new[] { varName }, new[] { Convert.ToDouble(varValue, CultureInfo.InvariantCulture) }, null);
                        }

                        return Task.FromResult(ReturnHelper.AsError($"Parameter '{varName}' not found in simulation"));
                    }

                    // Validation can replace varValue through ref, for example turning an empty
                    // value into a default marker, so the update below must use the value as it
                    // stands after this call.
                    if (!ValidateParameterValue(parameter, ref varValue, out var errorMsg))
                    {
                        return Task.FromResult(ReturnHelper.AsError(errorMsg));
                    }

                    // The owner is cast to ModelKernel, and the update helper gets that model's
                    // own simulation rather than the sim argument.
                    var expModel = (ModelKernel)parameter.Owner;
                    var sim1 = expModel.GetSimulation();
                    ParameterHelpers.UpdateParameterValue(sim1, expModel, parameter, elementName, varValue);

                    // The solve status only reflects whether the simulation counts as solved at
                    // this point: IsSolved true gives Attempted and false gives NotAttempted.
                    var analyzeAndSolveResult = sim.IsSolved ? AnalyzeAndSolveStatus.Attempted : AnalyzeAndSolveStatus.NotAttempted;
                    // Save returns a task that is placed in the result without being awaited; the
                    // UpdateDefaultSnapshot option comes from the simulation's scripting options.
                    var saveResult = ((ISimulationInternal)sim).Save(SimulationScriptingOptionsHelper.SimulationScriptingOptions(sim).UpdateDefaultSnapshot);
                    // On success the payload is bool.TrueString, the text 'True'.
                    return Task.FromResult(ReturnHelper.AsModificationChange(new Response(State.Success, OperationState.Success, bool.TrueString), (analyzeAndSolveStatus: analyzeAndSolveResult, saveResult: saveResult)));
                }
                catch (ArgumentException argsException)
                {
                    LogUtilities.LogError(argsException, nameof(ParameterManager) + "." + nameof(ParameterManager.UpdateParameterValue));
                    var text = "Parameter update failed: " + argsException.Message;
                    return Task.FromResult(ReturnHelper.AsError(text));
                }
                catch (Exception exception)
                {
                    LogUtilities.LogError(exception, nameof(ParameterManager) + "." + nameof(ParameterManager.UpdateParameterValue));
                    var text = "Unexpected error updating parameter: " + exception.Message;
                    return Task.FromResult(ReturnHelper.AsError(text));
                }
            }
        }

        /// <summary>
        /// Read value of a parameter
        /// </summary>
        /// <param name="session">simulation session.</param>
        /// <param name="request">name of the method and parameter whose value needs to be read</param>
        /// <param name="sim">A simulation instance</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [NotNull]
        [DirectAccessMethod(stopIntegrating: false, undoRedo: UndoRedoWorkFlow.DoNothing)]
        public Task<DirectAccessMethodReturnValue> ReadParameterValue(ISimSessionInternal session, [NotNull] Request request, ISimulation sim, CancellationToken cancellationToken)
        {
            // extract out the required parameters and convert their types
            ApiValidator.ValidateForString(request.Parameters[1], out var varName, "parameter");
            // The unit is optional: a null third entry leaves unitName null, and
            // GetParameterValueAsString then skips unit conversion.
            string unitName = null;
            if (request.Parameters[2] != null)
            {
                ApiValidator.ValidateForString(request.Parameters[2], out unitName, "unit");
            }

            // A read lock is enough because nothing is modified.
            using (var locker = new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, isReadLock: true))
            {
                try
                {
                    string elementName = string.Empty;
                    if (varName.EndsWith(']'))
                    {
                        elementName = SimObjectNameParser.GetElementName(varName, ref varName);
                    }

                    // Unlike the update path there is no variable fallback, so a variable name
                    // gets the not-found error.
                    var paramsTemp = ((IFlowsheet)sim.MainFlowsheet).FindParameter(varName);
                    if (paramsTemp == null)
                    {
                        return Task.FromResult(ReturnHelper.AsError($"Parameter '{varName}' not found"));
                    }

                    // elementName is empty for a plain name, which makes the formatter read the
                    // whole instance value.
                    return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(GetParameterValueAsString(paramsTemp, elementName, unitName)));
                }
                catch (ArgumentException argsException)
                {
                    LogUtilities.LogError(argsException, nameof(ParameterManager) + "." + nameof(ParameterManager.ReadParameterValue));
                    var text = "Parameter read failed: " + argsException.Message;
                    return Task.FromResult(ReturnHelper.AsError(text));
                }
                catch (Exception exception)
                {
                    LogUtilities.LogError(exception, nameof(ParameterManager) + "." + nameof(ParameterManager.ReadParameterValue));
                    var text = "Unexpected error reading parameter: " + exception.Message;
                    return Task.FromResult(ReturnHelper.AsError(text));
                }
            }
        }

        /// <summary>
        /// Checks value against the parameter's LmParameterDataType and may replace it through ref
        /// with a default marker. It returns false, with errorMessage set, only for an unparsable
        /// Int or Float, an Enum value outside the allowed list, or an exception. Parsed numbers
        /// are discarded, so on success the caller stores the original object, not a converted
        /// number.
        /// </summary>
        private bool ValidateParameterValue(IParameterInstance parameter, ref object value, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                string strValue;
                string enumValue;
                switch (parameter.LmParameterDataType)
                {
                    case Server.LibraryManagement.Interfaces.LmParameterDataType.Int:
                        strValue = value?.ToString();
                        // Empty input means a reset: value becomes 'Track_Default' and the format
                        // check is skipped.
                        if (CheckAndSetToDefaultValue(strValue, ref value))
                        {
                            return true;
                        }

                        // NumberStyles.Integer with the invariant culture accepts surrounding
                        // whitespace and a leading sign but no decimal point or group separator,
                        // so ' -12 ' passes and '1.5' or '1,000' fails.
                        var intSuccess = int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intVal1);
                        if (intSuccess)
                        {
                            return true;
                        }
                        else
                        {
                            errorMessage = $"Invalid integer value for parameter: {value}";
                            return false;
                        }

                    case Server.LibraryManagement.Interfaces.LmParameterDataType.Float:
                        strValue = value?.ToString();
                        if (CheckAndSetToDefaultValue(strValue, ref value))
                        {
                            return true;
                        }

                        // AllowThousands is added to the float style, so with the invariant
                        // culture both '1,234.5' and '1.5e3' pass.
                        var floatSuccess = double.TryParse(strValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var realVal1);
                        if (floatSuccess)
                        {
                            return true;
                        }
                        else
                        {
                            errorMessage = $"Invalid real value for parameter: {value}";
                            return false;
                        }

                    case Server.LibraryManagement.Interfaces.LmParameterDataType.Enum:
                        enumValue = value?.ToString();
                        if (CheckAndSetToDefaultValue(enumValue, ref value))
                        {
                            // Enums store a different default: the 'Track_Default' set by the
                            // helper is overwritten with '(Default)'.
                            value = "(Default)";
                            return true;
                        }

                        // The allowed list is split on ',' without trimming, so matching ignores
                        // case but not spaces. For the list 'Low, High' the entries are 'Low' and
                        // ' High', so 'high' is rejected.
                        var validEnums = parameter.ParameterEnumValues.Split(',');
                        bool validEnum = validEnums.Any(v => v.Equals(enumValue, StringComparison.OrdinalIgnoreCase));
                        if (validEnum)
                        {
                            return true;
                        }
                        else
                        {
                            errorMessage = $"Invalid enumeration value for parameter: {value}";
                            return false;
                        }

                    case Server.LibraryManagement.Interfaces.LmParameterDataType.Boolean:
                    case Server.LibraryManagement.Interfaces.LmParameterDataType.String:
                    case Server.LibraryManagement.Interfaces.LmParameterDataType.Table:
                        // These types are accepted as given, except that an empty value is
                        // replaced by 'Track_Default'; the helper's return value is ignored.
                        CheckAndSetToDefaultValue(value?.ToString(), ref value);
                        return true;
                    case Server.LibraryManagement.Interfaces.LmParameterDataType.Range:
                        // A Range whose text is null becomes 'Track_Default'. Any other Range
                        // value, including an empty string, falls through to the final return true
                        // unchecked.
                        if (value?.ToString() is null)
                        {
                            value = "Track_Default";
                            return true;
                        }

                        break;
                    default:
                        break;
                }

                // Range values that are not null, and data types with no case above, end up here
                // and are accepted unchanged.
                return true;
            }
            catch (Exception exception)
            {
                // Any exception during validation is logged and turned into a false result
                // carrying its message, so the caller returns an error response.
                errorMessage = $"Failed to update parameter value: {exception.Message}";
                LogUtilities.LogError(exception, nameof(ParameterManager) + "." + nameof(ParameterManager.ValidateParameterValue));
                return false;
            }
        }

        /// <summary>
        /// Reset rule shared by the validators: an empty string replaces value with the
        /// 'Track_Default' marker and returns true; otherwise value is left alone and false is
        /// returned.
        /// </summary>
        private static bool CheckAndSetToDefaultValue(string strValue, ref object value)
        {
            if (strValue.IsNullOrEmpty())
            {
                value = "Track_Default";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the stored value as text, either of one array element (when arrayIndexName is
        /// given) or of the whole instance, and for Float parameters can convert it to unitName.
        /// </summary>
        internal string GetParameterValueAsString(IParameterInstance parameter, string arrayIndexName, string unitName)
        {
            string resultValue = string.Empty;
            int lIndex;
            if (!string.IsNullOrEmpty(arrayIndexName))
            {
                // The display index name is mapped to a numeric array index before the element is
                // read.
                lIndex = parameter.GetArrayIndexBasedOnDisplayIndexName(arrayIndexName);
                resultValue = parameter.GetElementValue(lIndex);
            }
            else
            {
                // The whole-instance text comes from InstanceValue.ToString(), so its format
                // depends on the stored type.
                resultValue = parameter.InstanceValue.ToString();
            }

            // Convert value to provided unit if required
            if (parameter.LmParameterDataType == Server.LibraryManagement.Interfaces.LmParameterDataType.Float &&
                !string.IsNullOrWhiteSpace(unitName) && double.TryParse(resultValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                // Conversion happens only when the parameter is Float, a non-blank unit was
                // requested, the text parses as a number, and the internal unit is non-blank and
                // differs from the request ignoring case. In every other case the original text is
                // returned; asking for the internal unit itself, for example, returns the stored
                // string unchanged.
                string lInternalUnit = parameter.InternalUnit;
                var variableType = SystemVariableTypes.GetVariableTypeObject(parameter.ParameterType);
                if (!string.IsNullOrWhiteSpace(lInternalUnit) && !string.Equals(lInternalUnit, unitName, StringComparison.OrdinalIgnoreCase))
                {
                    // The parameter type's variable type tells the converter which kind of
                    // quantity the units measure; the result is formatted with the invariant
                    // culture.
                    number = UomConverter.Convert(unitName, parameter.InternalUnit, number, variableType.VarType);
                    return number.ToString(CultureInfo.InvariantCulture);
                }
            }

            return resultValue;
        }
    }
}
