using System;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataAccess;
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;
using NextGenServices.DomainModel.BaseClasses;
using Newtonsoft.Json.Linq;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        #region SetStartDateTime
        /// <summary>
        /// sets the start date time of the tag collection.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>
        /// Task&lt;System.Object&gt;.
        /// </returns>
        public async Task<object> SetStartDateTime_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // The timeout comes from the apiOptions after ApiOptionsSupport.Filter, not from a
            // top-level input field.
            int timeOut = apiOptions.Timeout.Value;
            // The start date time is forwarded as the raw string, with no parsing or validation
            // here.
            string startDateTime = (string)input.startDateTime;

            // Positional array: the order simulation, tag collection, start date time is the order
            // passed to SetStartDateTime.
            object[] methodParameters = { simulationName, tagCollectionName, startDateTime };
            // Invoke the actual process method
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetStartDateTime", methodParameters, this.clientDataAccess, timeOut);
            return response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Running;
        }
        #endregion SetStartDateTime

        #region SetTimeSpan
        /// <summary>
        /// sets simulation time span in the tag collection.
        /// </summary>
        /// <param name="input">
        /// inputs related to the TagCollection Manager API
        /// </param>
        /// <returns>Task&lt;System.Object&gt;.</returns>
        public async Task<Object> SetTimeSpan_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            // The time span stays a string. The input key is timeSpan, with a capital S.
            string timespan = (string)input.timeSpan;

            object[] methodParameters = { simulationName, tagCollectionName, timespan };
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeOut = apiOptions.Timeout.Value;
            Response response;
            // Invoke the actual process method
            response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetTimeSpan", methodParameters, this.clientDataAccess, timeOut);
            // Success means the server reported the Running state. Any other state returns false
            // rather than throwing.
            return response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Running;
        }
        #endregion SetTimeSpan

        #region SetInsertCurrentDateTime
        /// <summary>
        /// sets whether read and write operations of the tag collection use the current date time.
        /// </summary>
        /// <param name="input">Json input.</param>
        /// <returns>Task&lt;System.Object&gt;.</returns>
        public async Task<Object> SetInsertCurrentDateTime_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            // The value is cast to bool here, so the server receives a boolean, not its text form.
            bool insertCurrentDateTime = (bool)input.insertCurrentDateTime;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeOut = apiOptions.Timeout.Value;


            // Positional array: simulation, tag collection, then the flag, in the order passed to
            // SetInsertCurrentDateTime.
            object[] methodParameters = { simulationName, tagCollectionName, insertCurrentDateTime };
            Response response;
            // Invoke the actual process method
            response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetInsertCurrentDateTime", methodParameters, this.clientDataAccess, timeOut);
            // As in SetTimeSpan, only a Running state counts as success.
            return response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Running;
        }
        #endregion SetInsertCurrentDateTime
    }
}
