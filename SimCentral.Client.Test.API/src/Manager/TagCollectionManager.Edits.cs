/*
 * Adds exported script methods that each pass an operation name, the input, the simulation and tag
 * collection names and one further argument to RequestAsync, then turn the server's Response into
 * a script result. Search deserializes a successful, non-empty value into a string array, and the
 * other four report only whether the state was Success. GetSimulationElement looks up an open
 * simulation on the client model by name and returns its tag collections.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// The tag collection members the export calls beside those of the other parts: requests to
    /// the server's tag collection manager with the simulation, the tag collection and the call's
    /// arguments, the timeout from the call's options.
    /// </summary>
    public partial class TagCollectionManager
    {
        [ExportMethod("Search the tag mappings of a tag collection for the given tags")]
        public async Task<object> Search(dynamic input)
        {
            // tagNames goes through SystemHelper.ConvertTo<string> and its out flag is discarded,
            // while every other field here is cast directly to string.
            Response response = await this.RequestAsync("Search", input, (string)input.simulationName, (string)input.tagCollectionName, SystemHelper.ConvertTo<string>(input.tagNames, out bool _));
            // A successful response with a null or empty value yields null, the same as a failed
            // one, so the result alone does not show which happened.
            return response.State == StatusMsg.State.Success && !string.IsNullOrEmpty(response.Value)
                ? JsonConvert.DeserializeObject<string[]>(response.Value)
                : null;
        }

        [ExportMethod("Set the high limit of the analog tags of a tag collection from the historian system")]
        public async Task<object> SetAnalogTagParamHigh(dynamic input)
        {
            Response response = await this.RequestAsync("SetAnalogTagParamHigh", input, (string)input.simulationName, (string)input.tagCollectionName, (string)input.systemName);
            // Only Success maps to true; any other state comes back as false rather than throwing.
            return response.State == StatusMsg.State.Success;
        }

        [ExportMethod("Import tag mappings into a tag collection")]
        public async Task<object> ImportTagMappingData(dynamic input)
        {
            Response response = await this.RequestAsync("ImportTagMappingData", input, (string)input.simulationName, (string)input.tagCollectionName, (string)input.tagMappingData);
            return response.State == StatusMsg.State.Success;
        }

        [ExportMethod("Delete the history of a tag collection from a date and time on")]
        public async Task<object> DeleteHistoryAsync(dynamic input)
        {
            // startDateTime is forwarded as the caller's string without being parsed here.
            Response response = await this.RequestAsync("DeleteHistory", input, (string)input.simulationName, (string)input.tagCollectionName, (string)input.startDateTime);
            return response.State == StatusMsg.State.Success;
        }

        [ExportMethod("Wait until the remote IO request of a tag has been processed")]
        public async Task<object> WaitForRemoteIORequestProcessed(dynamic input)
        {
            Response response = await this.RequestAsync("WaitForRemoteIORequestProcessed", input, (string)input.simulationName, (string)input.tagCollectionName, (string)input.tagFullName);
            return response.State == StatusMsg.State.Success;
        }
    
        /// <summary>
        /// The tag collections of an open simulation on the client's model (the client-side path
        /// of SetInsertCurrentDateTime).
        /// </summary>
        private ISimulationTagCollections GetSimulationElement(string simulationName)
        {
            // Names match ignoring case, and the first matching open simulation wins; when none
            // matches, an ArgumentException naming simulationName is thrown.
            ISimulation simulation = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            return simulation.GetSimulationTagCollections();
        }
    }
}
