/*
 * Exposes script-callable operations on simulation variables: reading and writing values, checking
 * whether names exist, reading values from snapshot history, and reading or changing the specified
 * and tracking-global flags. Value reads, and value writes by default, go through
 * HelperDirectAccess.Execute with parsed parallel arrays of names, values and units. The other
 * operations wrap their work in a lambda that looks up an open simulation by case-insensitive name
 * and calls commonTasksUtil, and Waiter.ExecuteTask runs that lambda under a timeout. Operations
 * that change state call Waiter.WaitForNoActivity before returning their result. The static parse
 * helpers turn a single name or value, or an array of them, into arrays, and fill in null units
 * when none are given.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using System.ComponentModel.Composition;
using JetBrains.Annotations;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Variable Manager API
    /// </summary>
    [ExportManager("Variable")]
    public class VariableManager : IHelper
    {
        #region Private variable

        /// <summary>
        /// Supplies OpenSims, the collection searched by simulation name before any work runs
        /// locally.
        /// </summary>
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Passed to the direct-access calls and to Waiter.WaitForNoActivity, which needs it to
        /// watch the simulation settle.
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;
        /// <summary>
        /// Performs every local read and write of variable values, specifications and tracking
        /// flags.
        /// </summary>
        private readonly ICommonTasksUtil commonTasksUtil;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clientDataModel">clientDataModel</param>
        /// <param name="clientDataAccess">clientDataAccess</param>
        /// <param name="commonTasksUtil">commonTasksUtil</param>
        [ImportingConstructor()]
        internal VariableManager([NotNull] IClientDataModel clientDataModel, IClientDataAccess clientDataAccess, [NotNull] ICommonTasksUtil commonTasksUtil)
        {
            // All three dependencies are rejected when null, including clientDataAccess, which
            // carries no NotNull mark, so later methods use the fields without checking.
            if (clientDataModel == null) throw new ArgumentNullException(nameof(clientDataModel));
            if (clientDataAccess == null) throw new ArgumentNullException(nameof(clientDataAccess));
            if (commonTasksUtil == null) throw new ArgumentNullException(nameof(commonTasksUtil));

            this.clientDataModel = clientDataModel;
            this.clientDataAccess = clientDataAccess;
            this.commonTasksUtil = commonTasksUtil;
        }


        #endregion

        #region GetVariableValue

        /// <summary>
        /// Reads variable value
        /// </summary>
        /// <param name="input">Input object with following fields: Simulation name, variable name or array of variable names, unit name or array of unit names <see cref="GetVariableValueInput"/></param>
        /// <returns> variable value or array of variable values</returns>
        [ExportMethod("Reads variable value/values")]
        [MethodParameter("simulation: string", "simulation name")]
        [MethodParameter("variable: string | string[]", "variable name or array of variable names")]
        [MethodParameter("unit: (string | null | undefined) | (string | null | undefined)[]", "unit name or array of unit names, pass empty or null if using internal units")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("any | any[]", "variable value or array of variable values")]

        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetVariableValue(dynamic input)
        {
            // Only the simulation name and timeout are read here; variable and unit fields are
            // read by the parse helper.
            string simName = input.simulation;
            int timeOut = input.timeOut;

            // The flag records whether the caller passed an array of names, so the result can be
            // returned in the same shape as the input.
            dynamic inputIsArray = ParseGetVariableValueInputParams(input, out string[] stringVarNames, out string[] stringUnitNames);

            // The read is not done locally but sent through HelperDirectAccess under the
            // IVariableManager interface name, with arguments in the order simulation, names,
            // units.
            Response response = await HelperDirectAccess.Execute(nameof(IVariableManager), nameof(GetVariableValue), new object[] { simName, stringVarNames, stringUnitNames }, this.clientDataAccess, timeOut);

            // Success needs both a Completed state and a Value other than the "False" string; any
            // other state or value gives null rather than an exception.
            if (response.State == SimSessionService.StatusMsg.State.Completed && response.Value != bool.FalseString)
            {
                // Value holds a JSON array of doubles in name order, for example names ["A","B"]
                // give "[1.5,2]" and so {1.5, 2.0}. For a single name only result[0] is returned,
                // and the object cast gives both branches one common type.
                double[] result = JsonConvert.DeserializeObject<double[]>(response.Value);
                return inputIsArray ? result : (object)result[0];
            }
            else
            {
                return null;
            }
        }
        #endregion



        #region DoesVariableExist

        /// <summary>
        /// Check if variable/variables exist
        /// </summary>
        /// <param name="input">Input object with following fields: Simulation name, variable name or array of variable names<see cref="DoesVariableExistInput"/></param>
        /// <returns>true if the object exists</returns>
        [ExportMethod("Check if variables exist")]
        [MethodParameter("simulation: string", "simulation name")]
        [MethodParameter("variable: string | string[]", "variable name or array of variable names")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean | boolean[]", "boolean or boolean array if the variables exists or not")]

        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> DoesVariableExist(dynamic input)
        {
            string simName = input.simulation;
            dynamic varNames = input.variable;
            int timeOut = input.timeOut;

            // The simulation is resolved once up front so a missing name fails before the timed
            // task starts; the lambda checks again when it runs.
            ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simName, StringComparison.OrdinalIgnoreCase));
            if (sim == null) throw new ArgumentException("simulation doesn't exists", nameof(sim));
            // A non-string name value is converted to a .NET string array so the loop below can
            // index it and read its Length.
            if (varNames.GetType().Name != "String" && varNames != null)
            {
                // array of variable names
                varNames = SystemHelper.ConvertToNetArray<string>(varNames);
            }
            // The lambda is run later by Waiter.ExecuteTask, so the simulation is checked again
            // inside it by name.
            Func<object> action = () =>
            {
                {
                    // check if the simulation exists
                    if (clientDataModel.OpenSims.All(d => !string.Equals(d.Name, simName, StringComparison.OrdinalIgnoreCase)))
                        throw new ArgumentException("simulation doesn't exists", "simulation");

                    dynamic returnValues = null;
                    bool isSingleName = false;
                    // A single name is wrapped in a one-element array so the same loop handles
                    // both shapes; isSingleName then unwraps the result.
                    if (varNames.GetType().Name == "String")
                    {
                        // single variable case
                        string[] singleVarName = new string[1];
                        // The name is read again from input.variable because varNames is about to
                        // be replaced by the array.
                        singleVarName[0] = input.variable;
                        varNames = singleVarName;
                        returnValues = new bool[1];
                        isSingleName = true;
                    }
                    else
                    {
                        // One boolean slot per requested name, filled in input order.
                        returnValues = new bool[varNames.Length];
                    }

                    for (int i = 0; i < varNames.Length; i++)
                    {
                        try
                        {
                            // A name counts as existing when GetValue returns anything but NaN.
                            // double.NaN.Equals(NaN) is true, whereas NaN == NaN is false, so
                            // Equals is needed here; GetValue is called with a null unit.
                            returnValues[i] = !double.NaN.Equals(commonTasksUtil.GetValue(sim, varNames[i], null, false));
                        }
                        catch
                        {
                            // Any exception from the lookup is read as the variable not existing,
                            // so one bad name does not fail the whole batch.
                            returnValues[i] = false;
                        }
                    }

                    // An array input returns an array of booleans and a single name returns a
                    // plain boolean, because the shape follows the input shape.
                    if (!isSingleName)
                    {
                        return returnValues;
                    }

                    return returnValues[0];

                }
            };


            // The lambda's result, a bool or a bool array, is returned as produced; the string is
            // the message Waiter.ExecuteTask receives with the timeout.
            object isMatch = await Waiter.ExecuteTask(action, timeOut, "Is anything wrong with the server ?");

            return isMatch;
        }
        #endregion



        #region GetVariableValueFromSnapshotHistory

        /// <summary>
        /// Reads variable value from Snapshot History
        /// </summary>
        /// <param name="input">Input object with following fields: Model name, Variable name, simulation name, snapshot name, timestamp<see cref="GetVariableValueFromSnapshotHistoryInput"/></param>
        /// <returns>variable value</returns>
        [ExportMethod("Reads variable value fomr Snapshot History")]
        [MethodParameter("model: string", "model name")]
        [MethodParameter("variable: string", "variable name")]
        [MethodParameter("simulation: string", "simulation name")]
        [MethodParameter("snapshot: string", "snapshot name")]
        [MethodParameter("timestamp: number", "timestamp within history value")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("any", "variable value")]

        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetVariableValueFromSnapshotHistory(dynamic input)
        {
            string simName = input.simulation;
            string varName = input.variable;
            string modelName = input.model;
            // The timestamp is cast to double explicitly, so a number given as an integer is
            // widened before it is used in the lookup.
            double timestamp = (double)input.timestamp;
            string snapshotName = input.snapshot;
            int timeOut = input.timeOut;
            // A null or empty snapshot name falls back to "$DefaultSnapshot", so the snapshot
            // field may be left out.
            if (string.IsNullOrEmpty(snapshotName))
            {
                snapshotName = "$DefaultSnapshot";
            }

            Func<object> action = () =>
            {

                // check if the simulation exists
                if (clientDataModel.OpenSims.All(d => !string.Equals(d.Name, simName, StringComparison.OrdinalIgnoreCase)))
                    throw new ArgumentException("simulation doesn't exists", "simulation");

                // The argument order differs from the input: model, variable, simulation,
                // timestamp, a false flag, then snapshot name.
                return commonTasksUtil.GetSnapshotHistoryValue(modelName, varName, simName, timestamp, false, snapshotName);
            };

            object result = await Waiter.ExecuteTask(action, timeOut, "Does the variable name exists ?");

            return result;
        }
        #endregion



        #region SetVariableValue

        /// <summary>
        /// Sets variable value/values
        /// </summary>
        /// <param name="input">Input object with following fields: Simulation name, variable name or array of variable names, variable value or array of variable values, unit name or array of unit names <see cref="SetVariableValueInput"/> </param>
        /// <returns>True if the values were set properly</returns>
        [ExportMethod("Set variable value/values")]
        [MethodParameter("simulation: string", "simulation name")]
        [MethodParameter("variable: string | string[]", "variable name or array of variable names")]
        [MethodParameter("value: number | number[]", "variable value or array of variable values")]
        [MethodParameter("unit: (string | null | undefined) | (string| null | undefined)[]", "unit name or array of unit names, pass empty or null if using internal units")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "boolean if the variables were set properly or not")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> SetVariableValue(dynamic input)
        {

            string simName = input.simulation;
            // Filter turns the loose apiOptions value into an ApiOptions object whose Timeout and
            // UseClientAccess are read below.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // The same timeout governs both the direct-access path and the local path.
            int apiOptionsTimeOut = (int)apiOptions.Timeout;
            // The local client path runs only when UseClientAccess names this method, compared
            // case-insensitively; otherwise the write goes through direct access.
            if (!apiOptions.UseClientAccess.Contains(nameof(SetVariableValue), StringComparison.OrdinalIgnoreCase))
            {
                return await SetVariableValueDirectAccess(simName, apiOptionsTimeOut, input);
            }

            // Names, values and units come back as parallel arrays, the form SetValues takes.
            ParseSetInputParams(input, out string[] stringVarNames, out object[] objectVarValues, out string[] stringUnitNames);

            Func<object> action = () =>
            {
                ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simName, StringComparison.OrdinalIgnoreCase));
                if (sim == null) throw new ArgumentException("simulation doesn't exists", "simulation");
                // The values are written first, then the call waits for the simulation to go
                // quiet, so the returned flag is produced only after activity settles.
                bool returnValue = commonTasksUtil.SetValues(sim, stringVarNames, objectVarValues, stringUnitNames, false);
                Waiter.WaitForNoActivity(sim, clientDataAccess, apiOptions);

                return returnValue;
            };

            // The returned object is the bool from SetValues, boxed.
            object isMatch = await Waiter.ExecuteTask(action, apiOptionsTimeOut, "Does the variable name exists ?");

            return isMatch;
        }

        /// <summary>
        /// Sets variable value/values using DirectAccess
        /// </summary>
        /// <param name="simName">Simulation name</param>
        /// <param name="timeOut">timeOut</param>
        /// <param name="input">Input object</param>
        /// <returns>true if value is set properly</returns>
        public async Task<object> SetVariableValueDirectAccess(string simName, int timeOut, dynamic input)
        {
            // The input is parsed here rather than by the caller, so this method works from the
            // raw dynamic input alone.
            ParseSetInputParams(input, out string[] stringVarNames, out object[] objectVarValues, out string[] stringUnitNames);
            // The method name sent is SetVariableValue, not this method's name, so the remote side
            // receives the same operation name as the local path.
            Response response = await HelperDirectAccess.Execute(nameof(IVariableManager), nameof(SetVariableValue), new object[] { simName, stringVarNames, objectVarValues, stringUnitNames }, clientDataAccess, timeOut);
            // The result reports only whether the call reached the Completed state; response.Value
            // is not examined.
            return response.State == SimSessionService.StatusMsg.State.Completed;
        }

        #endregion

        #region Helper

        /// <summary>
        /// Helper function to parse the params for <see cref="GetVariableValue"/>
        /// </summary>
        /// <param name="input">Input object</param>
        /// <param name="stringVarNames">string of var names</param>
        /// <param name="stringUnitNames">string array of unit symbols</param>
        /// <returns>true if the variable input is an array</returns>
        internal static bool ParseGetVariableValueInputParams(dynamic input, out string[] stringVarNames, out string[] stringUnitNames)
        {
            // Both fields may hold a single string or an array; the conversion below handles
            // either form.
            dynamic varNames = input.variable;
            dynamic unitNames = input.unit;
            bool isArray = false;

            // ConvertTo turns a single name or an array into a string array and reports through
            // isArray which form it got.
            stringVarNames = SystemHelper.ConvertTo<string>(varNames, out isArray);

            // The as-cast gives null for non-string units, so an array of units is never taken for
            // an empty string.
            string unitString = unitNames as string;
            bool isEmptyUnit = unitString != null && string.IsNullOrEmpty(unitString);

            // A null or empty unit means internal units. For example, three names with unit ""
            // give {null, null, null}, one null unit per name.
            stringUnitNames = isEmptyUnit || unitNames == null
                ? new string[stringVarNames.Length]
                : SystemHelper.ConvertTo<string>(unitNames, out bool _);

            // Only the shape of the names decides the return value; the shape of the units is
            // discarded.
            return isArray;
        }

        /// <summary>
        /// Helper function to parse the params for <see cref="SetVariableValue"/>
        /// </summary>
        /// <param name="input">Input object</param>
        /// <param name="stringVarNames">string of var names</param>
        /// <param name="objectVarValues">values of any type</param>
        /// <param name="stringUnitNames">string array of unit symbols</param>
        internal static void ParseSetInputParams(dynamic input, out string[] stringVarNames, out object[] objectVarValues, out string[] stringUnitNames)
        {
            // Names, values and units may each be single or array values.
            dynamic varNames = input.variable;
            dynamic varValues = input.value;
            dynamic unitNames = input.unit;
            bool isArray = false;
            bool isValueArray = false;


            stringVarNames = SystemHelper.ConvertTo<string>(varNames, out isArray);
            // Values are first coerced to double, then boxed into an object array, so numeric
            // input of any kind reaches the setter as doubles.
            objectVarValues = SystemHelper.ConvertTo<object>(SystemHelper.ConvertTo<double>(varValues, out isValueArray), out isArray);

            string unitString = unitNames as string;
            bool isEmptyUnit = unitString != null && string.IsNullOrEmpty(unitString);

            // The unit rule matches the read helper: a null or empty unit becomes one null per
            // name.
            stringUnitNames = isEmptyUnit || unitNames == null
                ? new string[stringVarNames.Length]
                : SystemHelper.ConvertTo<string>(unitNames, out isArray);
        }

        #endregion

        #region GetVariableSpecification

        /// <summary>
        /// Read variable specs
        /// </summary>
        /// <param name="input">Input object with following fields: Simulation name, variable name <see cref="GetVariableSpecInput"/></param>
        /// <returns>true/false</returns>
        [ExportMethod("Read variable specs")]
        [MethodParameter("simulation: string", "simulation name")]
        [MethodParameter("variable: string", "variable name")]
        [MethodReturn("boolean", "true for being specified and false for being calculated")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetVariableSpecification(dynamic input)
        {
            // Only the simulation and variable are read; this method takes no timeout from the
            // input.
            string simName = input.simulation;
            string variableFullPath = input.variable;

            Func<object> action = () =>
            {
                {
                    ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simName, StringComparison.OrdinalIgnoreCase));
                    if (sim == null) throw new ArgumentException("simulation doesn't exists", "simulation");
                    // The bool from GetVariableSpec is boxed so the lambda fits Func<object>; per
                    // the method's return description, true means specified and false means
                    // calculated.
                    return (object)commonTasksUtil.GetVariableSpec(sim, variableFullPath);
                }
            };
            // A fixed 10000 is passed as the timeout here, not a value from the input.
            object isMatch = await Waiter.ExecuteTask(action, 10000);

            return isMatch;
        }
        #endregion



        #region SetVariableSpecification

        /// <summary>
        /// Write variable specs
        /// </summary>
        /// <param name="input">Input object with following fields: Simulation name, variable name and boolean value <see cref="SetVariableSpecInput"/></param>
        /// <returns>true</returns>
        [ExportMethod("Write variable specs")]
        [MethodParameter("simulation: string", "simulation name")]
        [MethodParameter("variable: string", "variable name")]
        [MethodParameter("isSpecified: boolean", "true for being specified, false for being calculated")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "")]

        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> SetVariableSpecification(dynamic input)
        {
            string simName = input.simulation;
            string varName = input.variable;
            // The requested state: true for specified, false for calculated.
            bool isSpecified = input.isSpecified;
            int timeOut = input.timeOut;

            // A missing simulation fails here before the timed task starts; the found instance is
            // captured by the lambda.
            ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simName, StringComparison.OrdinalIgnoreCase));
            if (sim == null) throw new ArgumentException("simulation doesn't exists", nameof(sim));


            Func<object> action = () =>
            {
                {
                    // check if the simulation exists
                    if (clientDataModel.OpenSims.All(d => !string.Equals(d.Name, simName, StringComparison.OrdinalIgnoreCase)))
                        throw new ArgumentException("simulation doesn't exists", "simulation");

                    // The current state is read first, so a request that matches it changes
                    // nothing.
                    bool isSpecs = commonTasksUtil.GetVariableSpec(sim, varName);

                    // A write and the wait for quiet happen only when the state must change;
                    // otherwise the method returns true without touching the simulation.
                    if (isSpecs != isSpecified)
                    {
                        bool setValue = commonTasksUtil.SetVariableSpec(sim, varName, isSpecified);

                        // This wait is called without apiOptions, unlike the value setter.
                        Waiter.WaitForNoActivity(sim, clientDataAccess);

                        return setValue;
                    }

                    return true;

                }
            };


            object isMatch = await Waiter.ExecuteTask(action, timeOut, "Does the variable name exists ?");

            return isMatch;
        }
        #endregion



        #region GetVariableIsTrackingGlobalOff

        /// <summary>
        /// Reads whether tracking the global is turned off for a variable
        /// </summary>
        /// <param name="input">Input object with following fields: Simulation name, variable name <see cref="GetVariableSpecInput"/></param>
        /// <returns>true/false</returns>
        [ExportMethod("Read variable specs")]
        [MethodParameter("simulation: string", "simulation name")]
        [MethodParameter("variable: string", "variable name")]
        [MethodReturn("boolean", "true if the variable is tracking the global is turned off")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetVariableIsTrackingGlobalOff(dynamic input)
        {
            // As with the specification read, only the simulation and variable are read; the
            // timeout below is fixed.
            string simName = input.simulation;
            string variableFullPath = input.variable;

            Func<object> action = () =>
            {
                {
                    ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simName, StringComparison.OrdinalIgnoreCase));
                    if (sim == null) throw new ArgumentException("simulation doesn't exists", "simulation");
                    // The boxed bool is true when the variable has tracking of the global turned
                    // off.
                    return (object)commonTasksUtil.GetIsTrackingGlobalOff(sim, variableFullPath);
                }
            };
            // A fixed 10000 is passed as the timeout here, not a value from the input.
            object isMatch = await Waiter.ExecuteTask(action, 10000);

            return isMatch;
        }
        #endregion



        #region SetVariableIsTrackingGlobalOff

        /// <summary>
        /// Write variable IsTrackingGLobalOff
        /// </summary>
        /// <param name="input">Input object with following fields: Simulation name, variable name and boolean value <see cref="SetVariableSpecInput"/></param>
        /// <returns>true</returns>
        [ExportMethod("Set global variable tracking off / on")]
        [MethodParameter("simulation: string", "simulation name")]
        [MethodParameter("variable: string", "variable name")]
        [MethodParameter("tracking: boolean", "true for being not tracking, false otherwise")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "")]

        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> SetVariableIsTrackingGlobalOff(dynamic input)
        {
            string simName = input.simulation;
            string varName = input.variable;
            // The tracking field holds the requested state: true turns tracking of the global off.
            bool isTrackingOff = input.tracking;
            int timeOut = input.timeOut;

            // A missing simulation fails here before the timed task starts; the found instance is
            // captured by the lambda.
            ISimulation sim = this.clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simName, StringComparison.OrdinalIgnoreCase));
            if (sim == null) throw new ArgumentException("simulation doesn't exists", nameof(sim));


            Func<object> action = () =>
            {
                {
                    // check if the simulation exists
                    if (clientDataModel.OpenSims.All(d => !string.Equals(d.Name, simName, StringComparison.OrdinalIgnoreCase)))
                        throw new ArgumentException("simulation doesn't exists", "simulation");

                    // The current flag is compared with the request so that an unchanged flag
                    // needs no write or wait.
                    bool currentIsTrackingOff = commonTasksUtil.GetIsTrackingGlobalOff(sim, varName);

                    if (currentIsTrackingOff != isTrackingOff)
                    {
                        // The write happens only when the flag differs; its result, rather than
                        // true, is what the caller then receives.
                        bool setValue = commonTasksUtil.SetIsTrackingGlobalOff(sim, varName, isTrackingOff);

                        // Waiting for quiet after the write means the caller's next operation sees
                        // the settled simulation.
                        Waiter.WaitForNoActivity(sim, clientDataAccess);

                        return setValue;
                    }

                    // The flag already matched the request, so the call reports success without
                    // writing.
                    return true;

                }
            };


            // The returned object is the boxed bool from the lambda.
            object isMatch = await Waiter.ExecuteTask(action, timeOut, "Does the variable name exists ?");

            return isMatch;
        }
        #endregion
    }
}
