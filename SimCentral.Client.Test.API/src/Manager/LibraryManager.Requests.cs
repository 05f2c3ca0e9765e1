/*
 * Exposes library operations to scripts. GetLib returns a library straight from the client model.
 * The fluid edits are sent as named requests through RequestAsync, with a timeout and the input's
 * fields as arguments. Five of the request methods reduce the server's response to a success flag
 * through Succeeded. UpdatePropertyRequestParameter parses the reply's JSON array of bools
 * instead, and UpdateFluidParameter reuses UpdateFluidMethodData and folds its answer into one
 * bool.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// The library members the export calls that the client model holds no operation for: the
    /// library itself from the client model, and the fluid edits as requests to the server's
    /// library manager (the arguments in the order of the export's parameters).
    /// </summary>
    public partial class LibraryManager
    {
        [ExportMethod("The library of the given name")]
        public Task<object> GetLib(dynamic input)
        {
            return Task.FromResult<object>(this.GetLibrary((string)input.libName));
        }

        [ExportMethod("Replace a fluid type of a library by another")]
        public async Task<object> ReplaceFluid(dynamic input)
        {
            Response response = await this.RequestAsync("ReplaceFluid", TimeOut(input), input.libName, input.oldFluidName, input.newFluidName);
            return Succeeded(response);
        }

        [ExportMethod("Copy the fluid of an assay's cut set into a fluid type")]
        public async Task<object> CopyCutSetFluid(dynamic input)
        {
            Response response = await this.RequestAsync("CopyCutSetFluid", TimeOut(input), input.libName, input.fluidName, input.assayName, input.cutSetName);
            return Succeeded(response);
        }

        [ExportMethod("Find the true density of a fluid's component property")]
        public async Task<object> TrueDensityFinder(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object[] attributeValues, object timeOut)
        {
            // TrueDensityFinder takes typed parameters, so the timeout is wrapped in an
            // ExpandoObject in order to reuse TimeOut, which reads it from a dynamic input.
            dynamic input = new System.Dynamic.ExpandoObject();
            input.timeOut = timeOut;
            Response response = await this.RequestAsync("TrueDensityFinder", TimeOut(input), libName, fluidName, propertyName, componentName, attributes, attributeValues);
            return Succeeded(response);
        }

        [ExportMethod("Load a fluid's component property from a file")]
        public async Task<object> UploadFluidFromFile(dynamic input)
        {
            Response response = await this.RequestAsync("UploadFluidFromFile", TimeOut(input), input.libName, input.fluidName, input.propertyName, input.componentName, input.attributes);
            return Succeeded(response);
        }

        [ExportMethod("Override a fluid's parameter in the simulations that use it")]
        public async Task<object> SetSimulationParameterOverride(dynamic input)
        {
            // Unlike its neighbours, this method reads the timeout from input.apiOptions.Timeout
            // instead of calling TimeOut.
            ApiOptions apiOptions = input.apiOptions;
            Response response = await this.RequestAsync("SetSimulationParameterOverride", apiOptions.Timeout.Value, input.libName, input.fluidName, input.parameterName, input.parameterValue);
            return Succeeded(response);
        }

        [ExportMethod("Update a parameter of a fluid's property request for one or several components")]
        public async Task<object> UpdatePropertyRequestParameter(dynamic input)
        {
            // The component name and parameter value are converted to strings before sending, and
            // the conversion success flags are discarded.
            Response response = await this.RequestAsync("UpdatePropertyRequestParameter", TimeOut(input), input.libName, input.fluidName,
                SystemHelper.ConvertTo<string>(input.componentName, out bool _), input.parameterName, SystemHelper.ConvertTo<string>(input.parameterValue, out bool _));
            // A failed state or an empty reply does not throw. It returns a string that starts
            // with "$EXCEPTION " followed by the reply text.
            if (!Succeeded(response) || string.IsNullOrEmpty(response.Value))
            {
                return "$EXCEPTION " + response.Value;
            }

            bool[] result = JsonConvert.DeserializeObject<bool[]>(response.Value);
            // A one-element array is unwrapped, so [true] returns true, while [true, false] is
            // returned as the whole array.
            return result.Length > 1 ? result : (object)result[0];
        }

        /// <summary>
        /// UpdateFluidMethodData for one parameter, answered as one bool (all updated).
        /// </summary>
        [ExportMethod("Update a parameter of a fluid's method data")]
        public async Task<object> UpdateFluidParameter(dynamic input)
        {
            dynamic methodData = new System.Dynamic.ExpandoObject();
            methodData.libName = input.libName;
            // The fluid name is taken from the input's modelName field.
            methodData.fluidName = input.modelName;
            methodData.parameterName = input.parameterName;
            methodData.parameterValue = input.parameterValue;
            // The timeout is passed on in the apiOptions field of the input that
            // UpdateFluidMethodData receives.
            methodData.apiOptions = TimeOut(input);
            object updated = await this.UpdateFluidMethodData(methodData);
            // A bool[] answer is collapsed with All, so [true, false] gives false. Any other
            // answer is cast to bool.
            return updated is bool[] all ? all.All(u => u) : (bool)updated;
        }

        private static bool Succeeded(Response response)
        {
            // Only the Success state counts, and every other state reads as failure.
            return response.State == StatusMsg.State.Success;
        }
    }
}
