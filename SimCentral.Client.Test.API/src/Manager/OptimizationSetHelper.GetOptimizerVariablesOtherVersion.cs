/*
 * Reads a simulation name and an optimization set name from dynamic input, then fetches the
 * optimizer variables either through the direct-access path or through the internal lookup run
 * under the configured timeout.
 */
namespace SimCentral.Client.Test.API.Manager
{
    using System;
    using System.Threading.Tasks;

    using Ixvoto.Utilities;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ExporterAttribute;
    using SimCentral.Client.Test.API.Core;
    using SimCentral.Scripting.Interface;

    [ExportManager("OptimizationSet", "")]
    public partial class OptimizationSetHelper : IHelper
    {
        public async Task<object> GetOptimizerVariables(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var optimizationSetName = (string)input.optimizationSetName;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;

            // The client path applies only when UseClientAccess names this method, compared
            // case-insensitively; otherwise the whole input goes to the direct-access variant.
            if (!StringUtilities.Contains(apiOptions.UseClientAccess, "GetOptimizerVariables", StringComparison.OrdinalIgnoreCase))
            {
                return await this.GetOptimizerVariables_DirectAccess(input);
            }

            // Blocking on Result turns the async lookup into a synchronous Func<object>, which is
            // what Waiter.ExecuteTask takes together with the timeout.
            Func<object> func = () => this.OptimizationSetInternal(simulationName, optimizationSetName, apiOptions).Result;
            object result = await Waiter.ExecuteTask(func, timeout, null);

            return result;
        }
    }
}
