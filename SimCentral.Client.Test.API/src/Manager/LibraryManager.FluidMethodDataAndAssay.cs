/*
 * Exposes two script-callable updates to a fluid in a library. UpdateFluidMethodData reads
 * library, fluid, parameter name, parameter value and a timeout from a dynamic input object. It
 * passes them by position to a remote ILibraryManager call through HelperDirectAccess and turns
 * the JSON reply into one boolean or an array of booleans. UpdateFluidFromAssay looks up the
 * library and fluid locally and builds a unit-of-work message that carries the assay and cut set
 * as a JSON string. It then runs the server update inside Waiter.ExecuteTask, bounded by the
 * caller's timeout.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities.ThermoData;
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class LibraryManager : IHelper
    {
        /// <summary>
        /// Update Fluid Method Data
        /// </summary>
        /// <param name="libName">libName: string | library name</param>
        /// <param name="fluidName">fluidName: string | fluid name</param>
        /// <param name="parameterName">parameterName: string | k-value model method parameter name</param>
        /// <param name="parameterValue">parameterValue: string | parameter value</param>
        /// <param name="apiOptions">apiOptions: any | Object with following optional fields: Timeout (for the operation to complete)</param>
        /// <returns>boolean | boolean[] | boolean or boolean array if the parameters were updated or not</returns>
        [ExportMethod("Update Fluid Method Data")]
        [MethodParameter("libName: string", " library name")]
        [MethodParameter("fluidName: string", " fluid name")]
        [MethodParameter("parameterName: string", " parameter name")]
        [MethodParameter("parameterValue: string", " parameter value")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean | boolean[]", "boolean or boolean array if the parameters were updated or not")]
        [MethodExample(
            @"
        [[[examplefile]]]
        <code lang=""python"">
            #Example - Update parameter
            isParameterUpdated = lm.UpdateFluidMethodData(""Fluids"", ""Wastewater"", ""K-Value Model"", ""SRK"", {""Timeout"": 30000}).Result;
            print(isParameterUpdated);
        </code>
        <code lang=""cs"">
            //Example - Update parameter
            var isParameterUpdated = await lm.UpdateFluidMethodData(""Fluids"", ""Wastewater"", ""K-Value Model"", ""SRK"", new {Timeout = 30000});
            Console.WriteLine(isParameterUpdated);
        </code>
        <para>
            The example updates the fluid method parameter ""K-Value Model"" to ""SRK"" in the ""Wastewater"" fluid of the ""Fluids"" library.
        </para>
        ")]
        public async Task<object> UpdateFluidMethodData(dynamic input)
        {
            // The input's singular parameterName and parameterValue fields land in the plural out
            // variables, and the timeout comes from apiOptions rather than from a top-level field.
            GetFluidMethodDataParameters(input, out string libName, out string fluidName, 
                out string parameterNames, out string parameterValues, out int timeout);

            // The remote method receives these arguments by position, so reordering this array
            // would, for example, send the fluid name where the library name is expected.
            object[] outputs = { libName, fluidName, parameterNames, parameterValues };

            var result = await HelperDirectAccess.Execute("ILibraryManager", "UpdateFluidMethodData", outputs,
                clientDataModel.ClientDataAccess, timeout).ConfigureAwait(false);
            bool[] isUpdated;
            try
            {
                // A reply that is not a JSON boolean array, such as a plain error text, makes
                // deserialization throw here.
                isUpdated = Newtonsoft.Json.JsonConvert.DeserializeObject<bool[]>(result.Value);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                // The raw reply becomes the exception message, so the server's own text reaches
                // the script caller instead of a JSON parse error.
                throw new InvalidOperationException(result.Value);
            }

            // A reply of [true] returns the single value true, while [true,false] returns the
            // whole array, which matches the "boolean | boolean[]" return contract.
            return isUpdated.Length > 1 ? isUpdated : (object)isUpdated[0];
        }

        /// <summary>
        /// Method to get values from javascript object
        /// </summary>
        /// <param name="input"></param>
        /// <param name="libName"></param>
        /// <param name="fluidName"></param>
        /// <param name="parameterNames"></param>
        /// <param name="parameterValues"></param>
        /// <param name="timeout"></param>
        private static void GetFluidMethodDataParameters(dynamic input, out string libName, out string fluidName, 
            out string parameterNames, out string parameterValues, out int timeout)
        {
            // Each field is read from the dynamic input and cast to string.
            libName = (string)input.libName;
            fluidName = (string)input.fluidName;
            parameterNames = (string)input.parameterName;
            parameterValues = (string)input.parameterValue;
            // The timeout is taken from the filtered options and narrowed to int by the cast, so
            // the remote call receives whole milliseconds as in the example value 30000.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            timeout = (int)apiOptions.Timeout;
        }

        /// <summary>
        /// Update fluid from Assay
        /// </summary>
        /// <param name="libName">libName: string | library name</param>
        /// <param name="fluidName">fluidName: string | fluid name</param>
        /// <param name="assayName">assayName: string | assay name</param>
        /// <param name="cutSetName">cutSetName: string | cutSet value</param>
        /// <param name="timeOut">timeOut: number | timeout for the operation to complete</param>
        /// <returns>boolean | True if succeeded, false otherwise</returns>
        [ExportMethod("Update Fluid from assay")]
        [MethodParameter("libName: string", " library name")]
        [MethodParameter("fluidName: string", " fluid name")]
        [MethodParameter("assayName: string", " assay name")]
        [MethodParameter("cutSetName: string", " cutSet value")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "True if succeeded, false otherwise")]
        [MethodExample(
            @"
[[[examplefile]]]
")]
        public async Task<object> UpdateFluidFromAssay(dynamic input)
        {
            // Unlike UpdateFluidMethodData, this method reads timeOut directly from the input
            // rather than from an apiOptions object.
            var libName = (string)input.libName;
            var fluidName = (string)input.fluidName;
            var assayName = (string)input.assayName;
            var cutSetName = (string)input.cutSetName;
            var timeOut = (int)input.timeOut;

            // The lookups and the update are wrapped in a delegate, so they run only when Waiter
            // invokes it under the given timeout.
            var waitFunc = new Func<object>(() =>
            {
                // An open simulation whose name matches the library name, compared
                // case-insensitively, takes precedence over the library manager's libraries.
                var simulation = clientDataModel.OpenSims.FirstOrDefault(sim =>
                    string.Equals(sim.Name, libName, StringComparison.OrdinalIgnoreCase));

                // When a simulation matches, its CustomLib is used even if a library of the same
                // name exists. A null CustomLib and a missing library both end in the same
                // ArgumentException.
                var lib = (simulation != null
                              ? simulation.CustomLib
                              : clientDataModel.LibraryManager.Libraries.FirstOrDefault(
                                  l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase)))
                          ?? throw new ArgumentException(
                              "Library " + libName + " doesn't exists", nameof(libName));

                // The first fluid type whose name matches case-insensitively is chosen. If none
                // matches, the library name and fluid name appear in the error.
                var fluidType = lib.FluidTypes.FirstOrDefault(fluid =>
                                    string.Equals(fluid.Name, fluidName, StringComparison.OrdinalIgnoreCase)) ??
                                throw new ArgumentException(
                                    "Library " + libName + " doesn't contain " + fluidName, nameof(fluidName));
                
                // The request starts as a unit-of-work message built from the fluid type and is
                // then filled with the item that triggers assay processing.
                var req = SimObject.CreateUowMsg(fluidType);
                var jsu = new JsonUtil();
                var jsonPayload = new AssayProcessingPayLoad()
                {
                    AssayName = assayName,
                    CutSetName = cutSetName
                };

                // The item names the fluid by its EOType and Name and carries the serialized assay
                // and cut set under the "ProcessAssay" string key.
                var toAdd = new SimSessionService.ItemMsg()
                {
                    ItemType = fluidType.EOType,
                    Name = fluidType.Name,
                    Strings = new System.Collections.Generic.Dictionary<string, string>
                    {
                        {"ProcessAssay", jsu.GetJsonString(jsonPayload) }
                    }
                };
                                
                // DirtyItems is replaced with an array holding only this item.
                req.DirtyItems = new SimSessionService.ItemMsg[] { toAdd };

                // When the server client access is missing, the delegate returns false without
                // contacting the server. Otherwise it blocks on RequestServerUpdate, because the
                // delegate itself is synchronous.
                return req != null && ServerFactory.ClientDataAccess != null ?
                                     fluidType.RequestServerUpdate(req)
                                         .ConfigureAwait(false).GetAwaiter().GetResult() : false;
            });

            // The timeout message is formatted with the invariant culture and names the assay and
            // the fluid.
            return await Waiter.ExecuteTask(waitFunc, timeOut,
                string.Format(CultureInfo.InvariantCulture,
                    "could not update parameter {0} in {1}", assayName, fluidName)).ConfigureAwait(false);
        }
    }
}
