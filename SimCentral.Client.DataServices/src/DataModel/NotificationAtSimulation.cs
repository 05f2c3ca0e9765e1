using Ixvoto.Utilities;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.DependencyContainer;
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// A set of static methods that come out of having the Simulation object, which is server side, publishing extension methods.
    /// </summary>
    public static class NotificationAtSimulation
    {
        /// <summary>
        /// Helper method to create a notification for a received notification message at this level
        /// </summary>
        /// <param name="simulation">Simulation object that is published on</param>
        /// <param name="itemMsg">The transmitted info</param>
        public static void ProcessSimulationNotification(this ISimulation simulation, ItemMsg itemMsg)
        {
            // An object id of zero is treated as not yet bound to a server object, so
            // notifications for it are dropped before any deserialization.
            if (simulation.ObjectId == 0)
                return;

            // Messages without a "NotificationMessage" string are ignored; nothing is published
            // for them.
            if (itemMsg.Strings.TryGetValue("NotificationMessage", out var messageString))
            {
                // build the notification message
                var notificationMessage = JsonConvert.DeserializeObject<NotificationMessage>(messageString);
                // The deserialized context cannot be the live object, so it is replaced with this
                // simulation before subscribers see it.
                notificationMessage.Context = simulation; // convert context to original object from JSON string
                // publish
                DependencyContainer.ServiceProvider.Instance.GetService<IMessageBus>().Publish(notificationMessage);
            }
        }

        /// <summary>
        /// Checks the Content property for anything that indicates it is a message to be popped up when the case study simulation is (re)initialized.
        /// </summary>
        public static void CheckForOpeningMessage(this ISimulation simulation, IClientDataAccess clientDataAccess)
        {
            // The check runs on the server as an extension unit of work; this call only sends it
            // and does not wait for a result.
            ExtensibilityHelper.SendExtensionUoW(clientDataAccess, "Simulation.CheckForOpeningMessage", simulation);
        }
        
        /// <summary>
        /// Asks the server to check the simulation for missing models.
        /// </summary>
        public static void CheckForMissingModels(this ISimulation simulation, IClientDataAccess clientDataAccess)
        {
            // Like the opening message check, this is sent without a reply, so any missing model
            // report arrives later as a notification.
            ExtensibilityHelper.SendExtensionUoW(clientDataAccess, "Simulation.CheckForMissingModelsMessage", simulation);
        }
    }
}
