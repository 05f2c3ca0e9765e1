using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{
    public partial class OptimizationSetManagerExport : IOptimizationSetManager, IAutomationManager
    {
        /// <summary>
        /// Returns the helper's bool reply; failure and timeout replies arrive as strings and
        /// become exceptions here.
        /// </summary>
        public async Task<bool> CreateOptimizerVariables(string simulationName, string optimizationSetName, string variable, dynamic apiOptions)
        {
            // Set before the call so the stored message names this operation even when the helper
            // throws.
            DiagSupport.LastApiMethodMessage = $"Scripting: CreateOptimizerVariables";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The helper takes one dynamic bag, so member names must match what it reads.
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.optimizationSetName = optimizationSetName;
            args.variable = variable;
            args.apiOptions = apiOptions;

            // Kept outside the try so the catch filter can inspect what the helper returned.
            dynamic response = null;

            try
            {
                response = await SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().CreateOptimizerVariables(args);

                // Strings, because of the way the remote API is loaded on the user IP, may actually report certain things
                // Like exception/timeout propagation. Check for the presence of these

                if (response is string r)
                {
                    // Only replies that start with the marker count, compared case-insensitively;
                    // any other string falls through to the bool conversion.
                    if (r.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(r);

                    // Checked after the exception marker, so a reply starting with "$EXCEPTION" is
                    // never raised as a timeout.
                    if (r.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(r);
                }

                // Plain conversion through the dynamic binder: a bool response passes, a string
                // throws RuntimeBinderException, and the catch below rethrows that as
                // InvalidOperationException carrying the text.
                bool cast = response;
                return cast;
            }
            catch (RuntimeBinderException) when (response is string)
            {
                // We failed to cast a string.
                throw new InvalidOperationException(response);
            }
        }

        public async Task<bool> DeleteOptimizationSet(string simulationName, string optimizationSetName, dynamic apiOptions)
        {
            DiagSupport.LastApiMethodMessage = $"Scripting: DeleteOptimizationSet";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.optimizationSetName = optimizationSetName;
            args.apiOptions = apiOptions;

            dynamic response = null;

            try
            {
                response = await SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().DeleteOptimizationSet(args);

                // Strings, because of the way the remote API is loaded on the user IP, may actually report certain things
                // Like exception/timeout propagation. Check for the presence of these

                if (response is string r)
                {
                    if (r.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(r);

                    if (r.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(r);
                }

                // Same conversion rule as in CreateOptimizerVariables: a string reply ends as
                // InvalidOperationException.
                bool cast = response;
                return cast;
            }
            catch (RuntimeBinderException) when (response is string)
            {
                // We failed to cast a string.
                throw new InvalidOperationException(response);
            }
        }
    }
}
