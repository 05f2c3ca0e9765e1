/*
 * Exposes optimization-set operations (create, delete, copy, list) to a scripting layer through
 * export attributes that describe each method's parameters and return value. Each public export
 * method passes its dynamic input to a matching `_DirectAccess` method. That method reads named
 * fields from the input, gets a timeout from `apiOptions`, and packs the values into a positional
 * array. It then sends them through `HelperDirectAccess.Execute` under the
 * `"IOptimizationSetManager"` interface name and reduces the response state to a boolean. The list
 * operation instead hands its whole input to
 * `HelperDirectAccess.GetOptimizationAccessProxyForMethod`.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Newtonsoft.Json;

using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Scripting.Interface;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using NextGenServices.Proxy.ISimSessionService;
using SimSession = NextGenServices.Contract.ISimSessionService.Messages;
using System.Dynamic;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("OptimizationSet", "")]
    public partial class OptimizationSetHelper : IHelper
    {
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Passed to every `HelperDirectAccess` call in this class.
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Set once in the constructor from the data model's callbacks and not reassigned
        /// afterwards.
        /// </summary>
        private readonly IBlockableClientCallbacks clientCallBacks;

        /// <summary>
        /// MEF composes this class through this internal constructor and supplies the three imports
        /// from its container.
        /// </summary>
        [ImportingConstructor]
        internal OptimizationSetHelper(IClientDataModel clientDataModel, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
        {
            // The null checks run before any assignment, so a missing import fails during
            // composition instead of on the first scripted call.
            if (clientDataModel == null) throw new ArgumentNullException("clientDataModel");
            if (clientDataAccess == null) throw new ArgumentNullException("clientDataAccess");
            if (monitoringService == null) throw new ArgumentNullException("monitoringService");

            this.clientDataModel = clientDataModel;
            this.clientDataAccess = clientDataAccess;
            this.monitoringService = monitoringService;

            // These callbacks come from `clientDataModel.ClientDataAccess`, not from the
            // `clientDataAccess` argument. The cast is explicit, so callbacks that do not
            // implement `IBlockableClientCallbacks` throw `InvalidCastException` and stop
            // construction.
            this.clientCallBacks = (IBlockableClientCallbacks)this.clientDataModel.ClientDataAccess.ClientCallbacks;
        }

        /// <summary>
        /// Create optimization set
        /// </summary>
        /// <param name="simulationName">simulationName </param>
        /// <param name=" optimization set name"> optimization set name</param>
        /// <param name=" optimization set description"> optimization set description (can be null)</param>
        /// <param name="apiOptions">Object with following optional fields: Timeout (for the operation to complete)</param> 
        /// <returns>return if optimization set was created.</returns>
        
        [ExportMethod("Create Optimization set")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("optimizationSetName: string", " optimization set name")]
        [MethodParameter("optimizationSetDescription: string | null", " optimization set description (can be null)")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return if optimization set was created.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public Task<object> CreateOptimizationSet(dynamic input)
        {
            // Because `input` is dynamic, this call is bound at runtime. The awaited boolean
            // reaches the caller as an `object`.
            return this.CreateOptimizationSet_DirectAccess(input);
        }

        public async Task<object> CreateOptimizationSet_DirectAccess(dynamic input)
        {
            // Member reads on the dynamic input are resolved at runtime, so a missing or
            // non-string field fails here, before any request is sent.
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;
            string optimizationSetDescription = input.optimizationSetDescription;

            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            // `.Value` requires `Filter` to have produced a `Timeout`. If it is null, this line
            // throws `InvalidOperationException`.
            int timeout = options.Timeout.Value;

            // The array is matched to the remote method by position, so the order must stay
            // simulation name, set name, description. The description may be null.
            object[] parameters = new object[3];
            parameters[0] = simulationName;
            parameters[1] = optimizationSetName;
            parameters[2] = optimizationSetDescription;
                // The interface and method names are plain strings, so a misspelling is not caught
                // at compile time and only shows up when `Execute` runs. Exceptions from `Execute`
                // propagate to the caller unchanged.
                Response rname = await HelperDirectAccess.Execute("IOptimizationSetManager", "CreateOptimizationSet", parameters, clientDataAccess, timeout);

            //true if success
            bool success = (rname.State == SimSession.StatusMsg.State.Success);
            // Any response state other than `Success` yields `false`, for example a failed or
            // timed-out request that still returns a response.
            return success;
        }

        /// <summary>
        /// Delete optimization set
        /// </summary>
        /// <param name="simulationName">simulationName </param>
        /// <param name=" optimization set name"> optimization set name</param>
        /// <param name="apiOptions">Object with following optional fields: Timeout (for the operation to complete)</param> 
        /// <returns>return if optimization set was deleted.</returns>

        [ExportMethod("Delete Optimization set")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("optimizationSetName: string", " optimization set name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return if optimization set was deleted.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public Task<object> DeleteOptimizationSet(dynamic input)
        {
            return this.DeleteOptimizationSet_DirectAccess(input);
        }

        /// <summary>
        /// Follows the same steps as the create path but sends no description.
        /// </summary>
        public async Task<object> DeleteOptimizationSet_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;

            // `Filter` is applied the same way as in create, so the same null-timeout rule applies
            // to `.Value` on the next line.
            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = options.Timeout.Value;

            // The two elements must keep the order simulation name, then set name, to match the
            // remote `DeleteOptimizationSet` parameters.
            object[] parameters = new object[2];
            parameters[0] = simulationName;
            parameters[1] = optimizationSetName;
                Response rname = await HelperDirectAccess.Execute("IOptimizationSetManager", "DeleteOptimizationSet", parameters, clientDataAccess, timeout);

            //true if success
            bool success = (rname.State == SimSession.StatusMsg.State.Success);
            // Returns `true` only when the response state equals `Success`.
            return success;
        }

        /// <summary>
        /// Copy optimization set
        /// </summary>
        /// <param name="simulationName">simulationName </param>
        /// <param name=" optimization set name"> optimization set name</param>
        /// <param name="apiOptions">Object with following optional fields: Timeout (for the operation to complete)</param> 
        /// <returns>return if optimization set was deleted.</returns>

        [ExportMethod("Copy Optimization set")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("optimizationSetName: string", " optimization set name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return if optimization set was deleted.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public Task<object> CopyOptimizationSet(dynamic input)
        {
            return this.CopyOptimizationSet_DirectAccess(input);
        }

        /// <summary>
        /// Reads the same two fields as delete and differs only in the remote method name it sends.
        /// </summary>
        public async Task<object> CopyOptimizationSet_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;

            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = options.Timeout.Value;

            // No third element is sent, so the request carries only the simulation name and the
            // source set name.
            object[] parameters = new object[2];
            parameters[0] = simulationName;
            parameters[1] = optimizationSetName;
                Response rname = await HelperDirectAccess.Execute("IOptimizationSetManager", "CopyOptimizationSet", parameters, clientDataAccess, timeout);

            //true if success
            bool success = (rname.State == SimSession.StatusMsg.State.Success);
            // Uses the same success rule as create and delete, so callers cannot tell from the
            // result why a copy failed.
            return success;
        }

        /// <summary>
        /// Get optimization set list
        /// </summary>
        /// <param name="simulationName">simulationName </param>
        /// <param name="apiOptions">Object with following optional fields: Timeout (for the operation to complete)</param> 
        /// <returns>return an array of optimization set name and description</returns>

        [ExportMethod("Get Optimization set list for a specific simulation")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{name:string, description:string}[]", "return an array of optimization set name and description")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public Task<object> GetOptimizationSetList(dynamic input)
        {
            // Unlike the other operations, this method does not extract fields or a timeout here.
            // The whole dynamic input, including `apiOptions`, goes to the proxy helper together
            // with the method name and a `false` flag.
            return HelperDirectAccess.GetOptimizationAccessProxyForMethod("IOptimizationSetManager", "GetOptimizationSetList", input, this.clientDataAccess, false);
        }


    }


}
