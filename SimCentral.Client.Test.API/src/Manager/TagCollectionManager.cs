/*
 * Exposes tag-collection operations as test-API methods that each take a dynamic input object,
 * read named fields from it and send them as a positional argument array through
 * HelperDirectAccess.Execute to the "ITagCollectionManager" service. The timeout for each call
 * comes from the input's apiOptions after ApiOptionsSupport.Filter has run. The create and update
 * methods return a boxed boolean that is true only when the Response State is Completed. The
 * _DirectAccess variants repeat the same calls without the export attributes. The constructor
 * checks the four injected services and then stores them, and clientDataAccess is the one that
 * each Execute call here is given.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Client.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Handed to every HelperDirectAccess.Execute call in this class as the channel that
        /// carries the service requests.
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Not injected: the constructor fills it with a DummyDispatcherInvoke instance.
        /// </summary>
        private readonly IDispatcherInvoke dispatcher;
        private readonly ICommonTasksUtil commonTasksUtil;

        /// <summary>
        /// The composition container calls this constructor, and the commonTasksUtil parameter is
        /// also marked NotNull. Each dependency goes through ThrowIfNullArgument before any field
        /// is assigned, so a missing service fails at construction and not in a later API call.
        /// </summary>
        [ImportingConstructor]
        internal TagCollectionManager(
            IClientDataModel clientDataModel,
            IClientDataAccess clientDataAccess,
            IMonitoringService monitoringService,
            [NotNull] ICommonTasksUtil commonTasksUtil)
        {
            // Parameter validation
            clientDataModel.ThrowIfNullArgument("clientDataModel");
            clientDataAccess.ThrowIfNullArgument("clientDataAccess");
            monitoringService.ThrowIfNullArgument("monitoringService");
            commonTasksUtil.ThrowIfNullArgument("commonTasksUtil");

            // Assignments (Except dispatcher as it is initialized in the body of this constructor)
            this.clientDataModel = clientDataModel;
            this.clientDataAccess = clientDataAccess;
            this.monitoringService = monitoringService;
            // Made here rather than imported, so callers cannot supply a different dispatcher.
            this.dispatcher = new DummyDispatcherInvoke();
            this.commonTasksUtil = commonTasksUtil;
        }

        /// <summary>
        /// The attributes describe the scripting surface: the names of the input fields, the
        /// optional apiOptions.Timeout, and a boolean return.
        /// </summary>
        [ExportMethod("Create tagCollection")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("tagCollectionName: string", " tagCollection name")]
        [MethodParameter("tagCollectionDescription: string", " tagCollection description (can be null)")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if tagCollection was created.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> CreateTagCollection(dynamic input)
        {
            // Members are bound at run time from the dynamic input, so a caller's misspelled field
            // name or a non-string value only shows up when these lines run.
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            string tagCollectionDescription = input.tagCollectionDescription;
            // Only the filtered options are read, and Timeout is the one value this method passes
            // on to Execute.
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;

            //tag collection data
            object[] allArgument =
            {
                simulationName,  //Simulation Name
                tagCollectionName, //Tag Collection Name
                tagCollectionDescription, //description
            };

            // Direct access execute
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "CreateTagCollection", allArgument, this.clientDataAccess, timeout);

            // Only the Completed state counts as success, and every other State value gives false.
            // For example, a Response whose State is anything other than Completed makes the
            // method return false.
            bool success = result.State == StatusMsg.State.Completed;

            // The bool is returned boxed as object so it fits the Task<object> signature that the
            // exported methods share.
            return success;

        }


        /// <summary>
        /// Builds the same three-element array and makes the same Execute call as
        /// CreateTagCollection. A change to the argument list of one therefore has to be made in
        /// the other too.
        /// </summary>
        public async Task<object> CreateTagCollection_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            string tagCollectionDescription = input.tagCollectionDescription;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;

            //tag collection data
            object[] allArgument =
            {
                simulationName,  //Simulation Name
                tagCollectionName, //Tag Collection Name
                tagCollectionDescription, //description
            };

            // Direct access execute
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "CreateTagCollection", allArgument, this.clientDataAccess, timeout);

            bool success = result.State == StatusMsg.State.Completed;

            return success;


        }


        /// <summary>
        /// Unlike the attribute text "if the command was sent", the result is true only when the
        /// Response State is Completed.
        /// </summary>
        [ExportMethod("Update a specific tag collection info for a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("tagCollectionName: string", " tagCollection name")]
        [MethodParameter("providerName: string", " provider name")]
        [MethodParameter("serverName: string", " server name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "if the command was sent")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> UpdateTagCollection(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            string providerName = input.providerName;
            string serverName = input.serverName;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;

            // The array carries no names, so the order matters: simulation, tag collection,
            // provider, then server. Swapping providerName and serverName would send each value in
            // the other's position.
            object[] allArgument =
            {
                simulationName,  //Simulation Name
                tagCollectionName, //Tag Collection Name
                providerName, //Provider Name
                serverName //Server Name
            };

            // Direct access execute
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "UpdateTagCollection", allArgument, this.clientDataAccess, timeout);

            // Success uses the same Completed check as the create methods, so a request that was
            // sent but did not complete returns false.
            bool success = result.State == StatusMsg.State.Completed;

            return success; 
        }


        /// <summary>
        /// Mirrors UpdateTagCollection field for field and array position for position, so both
        /// have to change together.
        /// </summary>
        public async Task<object> UpdateTagCollection_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            string providerName = input.providerName;
            string serverName = input.serverName;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;

            object[] allArgument =
            {
                simulationName,  //Simulation Name
                tagCollectionName, //Tag Collection Name
                providerName, //Provider Name
                serverName //Server Name
            };

            // Direct access execute
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "UpdateTagCollection", allArgument, this.clientDataAccess, timeout);

            bool success = result.State == StatusMsg.State.Completed;

            return success;


        }


        /// <summary>
        /// Reads three string fields and an optional timeout, but the boolean result comes entirely
        /// from the _DirectAccess method it awaits.
        /// </summary>
        [ExportMethod("Check external historian system")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("systemName: string", "systemName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if the system was set.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> IsExternalHistorianSystemSet(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            string systemName = input.systemName;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;

            //tag collection data
            object[] allArgument =
            {
                simulationName,  //Simulation Name
                tagCollectionName, //Tag Collection Name
                systemName, //History System Name
            };


            // The original dynamic input is forwarded rather than the allArgument array, so the
            // called method reads simulationName, tagCollectionName, systemName and apiOptions for
            // itself.
            return await this.IsExternalHistorianSystemSet_DirectAccess(input);

        }



    }
}
