/*
 * Exposes optimizer entry points that take a dynamic input, filter its apiOptions, and either run
 * the direct-access call inside Waiter.ExecuteTask with the options' timeout or await it directly.
 * RunOptimizerAPI picks its branch through shouldDirectAccess, which learns the caller's name from
 * CallerMemberName. GetOptimizerVariablesWithReferenceObjectData checks UseClientAccess for its
 * own name inline.
 */
using Ixvoto.Utilities;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.Client;
using SimCentral.Client.DataServices.Utilities;
using SimCentral.Client.DataServices.Utilities.EventSupport;
using SimCentral.Client.Test.API.Comparer;
using SimCentral.Scripting;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("OptimizationSet", "")]
    public partial class OptimizationSetHelper : IHelper
    {
        public async Task<object> RunOptimizerAPI(dynamic input)
        {
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;
            // Options are filtered from input.apiOptions here, as in
            // GetOptimizerVariablesWithReferenceObjectData.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // CallerMemberName supplies "RunOptimizerAPI" here. With no UseClientAccess and false
            // as the default, the timed Waiter branch is taken.
            if ((shouldDirectAccess(apiOptions.UseClientAccess, false)))
            {
                return await Waiter.ExecuteTask(() =>
                {
                    // Blocking on .Result makes the lambda hand Waiter the finished optimization
                    // result rather than a pending task.
                    return RunOptimization_DirectAccess(input).Result;

                }, apiOptions.Timeout.Value).ConfigureAwait(false);

            }
            else
            {
                return await RunOptimization_DirectAccess(input).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Whether a method runs its direct-access path: unless UseClientAccess names it (the
        /// caller), or, with no UseClientAccess given, unless client access is the default.
        /// </summary>
        private static bool shouldDirectAccess(string useClientAccess, bool clientAccessByDefault, [System.Runtime.CompilerServices.CallerMemberName] string methodName = null)
        {
            // Example: a null useClientAccess gives !false, which is true. A value naming
            // "runoptimizerapi", called from RunOptimizerAPI, gives false because the match
            // ignores case.
            return string.IsNullOrEmpty(useClientAccess)
                ? !clientAccessByDefault
                : !StringUtilities.Contains(useClientAccess, methodName, StringComparison.OrdinalIgnoreCase);
        }

        public async Task<object> GetOptimizerVariablesWithReferenceObjectData(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;
            // Unlike RunOptimizerAPI, naming this method in UseClientAccess selects the timed
            // Waiter branch. Otherwise the call is awaited directly, with no timeout passed.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "GetOptimizerVariablesWithReferenceObjectData", StringComparison.OrdinalIgnoreCase))
            {
                return await Waiter.ExecuteTask(() =>
                {
                    return GetOptimizerVariablesWithReferenceObjectData_DirectAccess(input);

                }, timeout, null);

            }
            else
            {
                return await GetOptimizerVariablesWithReferenceObjectData_DirectAccess(input);
            }
        }

    }
}
