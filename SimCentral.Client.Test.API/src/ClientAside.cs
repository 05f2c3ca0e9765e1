using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// Files of the test API.
    /// </summary>
    internal static class Api
    {
        /// <summary>
        /// While this file stands beside the test API, the managers' methods that look for it run
        /// on the client's model, as the desktop client edits it (HelperUsingClientAside), instead
        /// of through the server's direct access.
        /// </summary>
        public static readonly string ClientAside = Path.Combine(Path.GetDirectoryName(typeof(Api).Assembly.Location), "ClientAside");
    }

    /// <summary>
    /// The client-side path of a manager method (the caller), bounded by the call's timeout: the
    /// optimization set's variables created and renamed on the client's model of the set.
    /// </summary>
    internal static class HelperUsingClientAside
    {
        public static Task<object> Execute(object input, [CallerMemberName] string methodName = null)
        {
            dynamic args = input;
            OptimizationSetHelper helper = SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>();
            string simulationName = args.simulationName;
            string optimizationSetName = args.optimizationSetName;
            string variable = args.variable;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(args.apiOptions);
            Func<object> run;
            switch (methodName)
            {
                case nameof(OptimizationSetHelper.CreateOptimizerVariables):
                    run = () => helper.Create_OptimizerVariable(simulationName, optimizationSetName, variable);
                    break;
                case nameof(OptimizationSetHelper.UpdateOptimizerVariableName):
                    string optimizationVariableName = args.optimizationVariableName;
                    run = () => helper.Update_OptimizationVariable(simulationName, optimizationSetName, optimizationVariableName, variable);
                    break;
                default:
                    throw new NotSupportedException(methodName + " has no client-side path");
            }

            return Waiter.ExecuteTask(run, apiOptions.Timeout.Value);
        }
    }
}
