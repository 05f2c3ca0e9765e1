namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;
    using NextGenServices.Proxy.ISimSessionService;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// This code is an extension point. It allows you to customize and extents the way the current application is
    /// working. This can be used, for example, to implement applications which react on certain events and
    /// starts an operation on the server afterwards.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Server side functionality (e.g. the
    /// <see>
    ///     <cref>NextGenServices.Proxy.ISimSessionService.SimSessionService.ProcessActionIScenario_IScenarioCompileItem</cref>
    /// </see>
    /// operation) can be started and passed additional parameters.
    /// </para>
    /// 
    /// <para>NOTES:</para>
    /// <para>1) You should regenerate the service reference every time your meta model or server side API changes
    /// (Visual Studio can do that automatically for you).</para>
    /// <para>2) Please keep in mind that the parameter dictionaries are limited to one dimension (key and simple value),
    /// so if you want to get the results dictionary from server, you must return a collection, e.g. a string which
    /// contains a serialized representation of the object.</para>
    /// <para>3) The object/item type (currently <c>IScenarioCompileItem</c>) must be registered in the allow list.</para>
    /// <para>4) Do not use any existing operation types when implementing custom behavior.</para>
    /// </remarks>
    public static class ExtensibilityHelper
    {
        /// <summary>
        /// Starts a operation on server side. There is NO callback and the caller will not get a result. 
        /// </summary>
        /// <param name="clientDataAccess">
        /// The client DataAccess. You can use the current <c>ISimulationModelManager.Instance.ModelManager</c>.
        /// </param>
        /// <param name="extensionType">
        /// The extension type. This is the name of the operation type.
        /// </param>
        /// <param name="relatedSimulation">
        /// The related simulation object (<see cref="ISimulation"/>).
        /// </param>
        /// <param name="strings">
        /// Additional string parameters.
        /// </param>
        /// <param name="doubles">
        /// Additional double parameters.
        /// </param>
        /// <param name="ints">
        /// Additional integer parameters.
        /// </param>
        /// <param name="booleans">
        /// Additional boolean parameters.
        /// </param>
        /// <returns>
        /// The task.
        /// </returns>
        public static Task SendExtensionUoW(this IClientDataAccess clientDataAccess,
            string extensionType,
            ISimulation relatedSimulation,
            Dictionary<string, string> strings = null,
            Dictionary<string, double> doubles = null,
            Dictionary<string, int> ints = null,
            Dictionary<string, bool> booleans = null)
        {
            // The unit of work is built from the simulation, so the extension item travels in the
            // same message context as that simulation's own changes.
            var uow = relatedSimulation.CreateUowMsg();

            // The item carries the operation name as its type and the simulation name as its
            // identity; null parameter dictionaries are passed through as they are.
            Messages.ItemMsg extensionMsg = new Messages.ItemMsg {
                ItemType = extensionType,
                Name = relatedSimulation.Name,
                ObjectRevision = -1,
                Strings = strings,
                Doubles = doubles,
                Ints = ints,
                Bools = booleans
            };
            // Exactly one dirty item is sent, so the server sees only this extension request in
            // the unit of work.
            uow.DirtyItems = new[] { extensionMsg };

            // The returned task covers only the submission of the unit of work. No result from the
            // server operation is ever delivered back to the caller.
            return clientDataAccess.UpdateUnitOfWork(uow);
        }

        /// <summary>
        /// Starts a operation on server side and returns the results. The actual implementation of operation will have to post a result.
        /// </summary>
        /// <param name="clientDataAccess">
        /// The client DataAccess. You can use the current <c>ISimulationModelManager.Instance.ModelManager</c>.
        /// </param>
        /// <param name="extensionType">
        /// The extension type. This is the name of the operation type.
        /// </param>
        /// <param name="relatedSimulation">
        /// The related simulation object (<see cref="ISimulation"/>).
        /// </param>
        /// <param name="strings">
        /// Additional string parameters.
        /// </param>
        /// <param name="doubles">
        /// Additional double parameters.
        /// </param>
        /// <param name="ints">
        /// Additional integer parameters.
        /// </param>
        /// <param name="booleans">
        /// Additional boolean parameters.
        /// </param>
        /// <returns>
        /// The task.
        /// </returns>
        public static async Task<Messages.ItemMsg> PostExtensionUoW(this IClientDataAccess clientDataAccess,
            string extensionType,
            ISimulation relatedSimulation,
            Dictionary<string, string> strings = null,
            Dictionary<string, double> doubles = null,
            Dictionary<string, int> ints = null,
            Dictionary<string, bool> booleans = null)
        {
            // The pair is created before anything is sent, so a result posted by the server has a
            // pending task it can complete.
            long operationId;
            Task<Messages.ItemMsg> operationTask;
            
            (operationId, operationTask) = clientDataAccess.UOWLongOperation.CreateLongOperationTask();

            // The unit of work is built from the simulation in the same way as in the send-only
            // overload.
            var uow = relatedSimulation.CreateUowMsg();

            // A null dictionary is replaced so the operation id always has somewhere to go. A
            // dictionary the caller passed in is changed in place.
            if (strings == null)
            {
                strings = new Dictionary<string, string>();
            }
            // The id is written with the invariant culture so the server reads the same digits on
            // any locale, for example 42 becomes "42". Any caller entry under "LongOperationId" is
            // overwritten.
            strings["LongOperationId"] = operationId.ToString(CultureInfo.InvariantCulture);

            Messages.ItemMsg extensionMsg = new Messages.ItemMsg {
                ItemType = extensionType,
                Name = relatedSimulation.Name,
                ObjectRevision = -1,
                Strings = strings,
                Doubles = doubles,
                Ints = ints,
                Bools = booleans
            };
            // Only one item is sent, and the server implementation must post its result against
            // the id carried in this item's strings.
            uow.DirtyItems = new[] { extensionMsg };

            // Submission is awaited first, so a failed send throws here and the operation task is
            // never awaited.
            await clientDataAccess.UpdateUnitOfWork(uow);
            // This completes only when the matching long operation task does. If the server never
            // posts a result, this await does not return.
            return await operationTask;
        }

        /// <summary>
        /// Starts a operation on server side. There is NO callback and the caller will not get a result. 
        /// </summary>
        /// <param name="clientDataAccess">
        /// The client DataAccess. You can use the current <c>ISimulationModelManager.Instance.ModelManager</c>.
        /// </param>
        /// <param name="extensionType">
        /// The extension type. This is the name of the operation type.
        /// </param>
        /// <param name="relatedLibrary">
        /// The related library object (<see cref="ILibrary"/>)
        /// </param> 
        /// <param name="strings">
        /// Additional string parameters.
        /// </param>
        /// <param name="doubles">
        /// Additional double parameters.
        /// </param>
        /// <param name="ints">
        /// Additional integer parameters.
        /// </param>
        /// <param name="booleans">
        /// Additional boolean parameters.
        /// </param>
        /// <returns>
        /// The task.
        /// </returns>
        public static Task SendExtensionUoW(this IClientDataAccess clientDataAccess,
            string extensionType,
            ILibrary relatedLibrary,
            Dictionary<string, string> strings = null,
            Dictionary<string, double> doubles = null,
            Dictionary<string, int> ints = null,
            Dictionary<string, bool> booleans = null)
        {
            // The item is named by the library's name, as the server's library update reads a
            // dirty item's name under the library's key (the full key "Lib:X" can't stand there).
            var uow = relatedLibrary.CreateUowMsg();

            Messages.ItemMsg extensionMsg = new Messages.ItemMsg {
                ItemType = extensionType,
                Name = relatedLibrary.Name,
                ObjectRevision = -1,
                Strings = strings,
                Doubles = doubles,
                Ints = ints,
                Bools = booleans
            };
            // A single extension item is sent, and the returned task covers only the submission.
            uow.DirtyItems = new[] { extensionMsg };

            return clientDataAccess.UpdateUnitOfWork(uow);
        }

    }
}
