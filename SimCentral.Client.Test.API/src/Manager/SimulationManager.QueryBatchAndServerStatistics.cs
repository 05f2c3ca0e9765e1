/*
 * Exposes two asynchronous script methods on the simulation manager: a batched query and a server
 * statistics lookup. Each one wraps a blocking server call in a delegate and hands it to
 * Waiter.ExecuteTask together with a timeout in milliseconds. The batched query serializes every
 * query into a single request. It then deserializes the reply into either model type entities or
 * model entities, depending on the area. The statistics call decodes a JSON reply into a string
 * dictionary.
 */
namespace SimCentral.Client.Test.API.Manager
{
    using Newtonsoft.Json;
    using NextGenServices.Proxy.ISimSessionService;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Scripting.Interface;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Simulation manager class
    /// </summary>
    /// 
    [ExportManager("Simulation", @"The SimulationManager object is used to manage simulations and their model instances.
For instance, you can use it to import, open and close simulations.")]
    public partial class SimulationManager : IHelper
    {
        /// <summary>
        /// Query Batch - Internal
        /// </summary>
        /// <param name="input">API input</param>
        /// <returns>API result</returns>
        [ExportMethod("Batch version Query.  Enables sending multiple Query requests in one shot, to minimize roundtrip cost")]
        [MethodParameter("area: string", "The area to query, such as 'simulation'")]
        [MethodParameter("queries: { resource: string[], childTypes: any[] }[]", "each entry of type QueryEntry representing an individual query")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("{ model?: any[], variable?: any[], parameter?: any[] }[]", "An object that\'s the result of the query, where each property represents different parts of the resource, as requested.  The elements of each of the arrays match what was requested, and are returned as a list of models, or variables, etc.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> QueryBatch(dynamic input)
        {
            // The timeout is read before any work is built, because it is passed to
            // Waiter.ExecuteTask for the whole batch.
            int timeOut = (int)input.timeOut;

            var myWait = new Func<object>(() =>
            {
                // The server receives every query as one JSON string under the key "queries".
                // Serializing with reference preservation writes shared objects once and refers to
                // them by id.
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("queries",
                    JsonConvert.SerializeObject(input.queries, new JsonSerializerSettings
                    {
                        PreserveReferencesHandling = PreserveReferencesHandling.All
                    }));

                // The area is passed twice, with 0 between the two, on the "/batchedparsed" path.
                // Calling .Result blocks this delegate until the response stream arrives.
                var res = clientDataAccess.ExportSimObject(
                    "/batchedparsed",
                    input.area,
                    0,
                    input.area,
                    d
                ).Result;

                // The whole response body is read into memory before deserialization.
                string result = new StreamReader(res).ReadToEnd();

                // if we did a library operation, then use a different deserialize
                if (((string)input.area).Equals("Library", StringComparison.OrdinalIgnoreCase))
                {
                    // An area of "Library", matched without regard to case (so "library" also
                    // takes this branch), yields a list of ModelTypeEntities.
                    return
                        JsonConvert.DeserializeObject<IList<ModelTypeEntities>>(result);
                }
                else
                {
                    // Any other area, such as "simulation", yields a list of ModelEntities.
                    return
                        JsonConvert.DeserializeObject<IList<ModelEntities>>(result);
                
                }
            });
            // The delegate's return value becomes this method's dynamic result.
            dynamic ret = await Waiter.ExecuteTask(myWait, timeOut, null);
            return ret;
        } // QueryBatch

        /// <summary>
        /// Returns a dictionary of strings corresponds to the server statistics.
        /// </summary>
        /// <param name="input">string</param>
        /// <returns>dictionary of server statistics</returns>
        [ExportMethod("Get Server Statistics - Internal")]    
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{ [name: string]: string}", "return a dictionary of copied data key and value")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> GetServerStatistics(dynamic input)
        {
            // Timeout comes from the filtered options and is read through .Value, so it must be
            // set by this point.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeOut = apiOptions.Timeout.Value;

            var myWait = new Func<object>(() =>
            {
                // The call targets GetServerStatistics on ISimulationManager with a single empty
                // string argument. It blocks on .Result inside the delegate.
                Response response = HelperDirectAccess.Execute(
                   "ISimulationManager",
                   "GetServerStatistics",
                   new object[] { string.Empty },
                   this.clientDataAccess,
                   timeOut).Result;

                // A null response and any state other than Success both return null.
                if (response != null && response.State.Equals(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success))
                {
                    // Response.Value holds a JSON object whose values are strings.
                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Value);
                }
                else
                {
                    return null;
                }
            });

            // The same timeout bounds both the direct call and the wait.
            dynamic ret = await Waiter.ExecuteTask(myWait, timeOut, null);
            return ret;
        }
    }
}
