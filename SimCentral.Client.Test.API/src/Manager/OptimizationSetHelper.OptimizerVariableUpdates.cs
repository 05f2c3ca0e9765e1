/*
 * Turns script calls that change a variable of an optimization set into direct-access calls on
 * "IOptimizationSetManager". Each `_DirectAccess` method reads typed fields from the dynamic input
 * and takes its timeout from the filtered `apiOptions`. It packs the values into an array and
 * awaits `HelperDirectAccess.Execute` with the shared `clientDataAccess`. It then reduces the
 * response to a boolean. The exported methods only await their `_DirectAccess` counterparts, so
 * both entry points behave the same.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataAccess;
using System.ComponentModel.Composition;
using SimCentral.Scripting.Interface;
using SimCentralClient.Common.Helpers;
using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {
        /// <summary>
        /// Renames an optimizer variable; `variable` is sent as the fourth argument after the
        /// simulation, set and current variable names.
        /// </summary>
        public async Task<object> UpdateOptimizerVariableName_DirectAccess(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var optimizationSetName = (string)input.optimizationSetName;
            var optimizationVariableName = (string)input.optimizationVariableName;
            var variable = (string)input.variable;

            // The operation timeout comes from the filtered options rather than the raw input
            // object, and is read through `.Value` before any remote work starts.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;
            
            // The values go to the remote operation by position, so this order is part of the call
            // contract.
            object[] paramsArray = new object[]
                {
                simulationName,
                optimizationSetName,
                optimizationVariableName,
                variable
                };

            var response = await HelperDirectAccess.Execute("IOptimizationSetManager", "UpdateOptimizerVariableName", paramsArray, clientDataAccess, timeout);
            // Yields true only for a `Completed` state; any other state gives false instead of an
            // exception.
            return response.State == SimSessionService.StatusMsg.State.Completed;
        }

        /// <summary>
        /// The scripting metadata describes the input fields and the boolean result that the
        /// direct-access method reads and returns.
        /// </summary>
        [ExportMethod("Change the active state of a variable within an optimization set for a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("optimizationSetName: string", "optimization set name")]
        [MethodParameter("optimizationVariableName: string", "optimization variable name")]
        [MethodParameter("isActive: boolean", "true if the variable should be active")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "true of the state was changed")]
        [MethodExample(
@"
[[[examplefile]]]
")]
        public async Task<object> UpdateOptimizerVariableActiveState(dynamic input)
        {
            // Awaits the direct-access variant and passes its boxed boolean through unchanged.
            return await UpdateOptimizerVariableActiveState_DirectAccess(input);
        }

        public async Task<object> UpdateOptimizerVariableActiveState_DirectAccess(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var optimizationSetName = (string) input.optimizationSetName;
            var optimizationVariableName = (string) input.optimizationVariableName;
            // A missing or null `isActive` cannot be cast to `bool`, so the call fails here before
            // anything is sent.
            var isActive = (bool) input.isActive;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            object[] paramsArray = new object[]
                {
                simulationName,
                optimizationSetName,
                optimizationVariableName,
                isActive
                };

            // Same request shape as the rename, with the boolean flag in the fourth slot instead
            // of a string.
            var response = await HelperDirectAccess.Execute("IOptimizationSetManager", "UpdateOptimizerVariableActiveState", paramsArray, clientDataAccess, timeout);
            return response.State == SimSessionService.StatusMsg.State.Completed;
        }

        /// <summary>
        /// Per the metadata, a null bound asks for the variable's simulation minimum or maximum
        /// instead of a fixed number.
        /// </summary>
        [ExportMethod("Change the lower bound and/or upper bound of a variable within an optimization set for a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("optimizationSetName: string", "optimization set name")]
        [MethodParameter("optimizationVariableName: string", "optimization variable name")]
        [MethodParameter("lowerBound: number | null", "lower bound of variable. Use null to use variables min value from simulation")]
        [MethodParameter("upperBound: number | null", "upper bound of variable. Use null to use variables max value from simulation")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "true if the value is changed")]
        [MethodExample(
@"
[[[examplefile]]]
")]
        public async Task<object> UpdateOptimizerVariableBounds(dynamic input)
        {
            // Awaits the direct-access variant and returns its boolean result unchanged.
            return await UpdateOptimizerVariableBounds_DirectAccess(input);
        }
    }
}
