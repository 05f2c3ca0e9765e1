/*
 * Sends tracing commands for one simulation to the server through the client data access layer.
 * Every method targets the "Simulation.ChromeExtension" extension type and the given simulation,
 * and names its operation by a dictionary key. A boolean entry switches tracing on or off, and
 * string entries carry the tracer settings, reset, trace retrieval and instant events. Only
 * GetServerTrace posts and reads a reply; the others return or await the send task. The class
 * keeps no state, so no call order is enforced here.
 */
namespace SimCentral.Client.Shell.Debug
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using IUIServices.Ribbon;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.Interfaces;
    using Utilities;

    /// <summary>
    /// Sends chrome tracing requests to the server for a simulation.
    /// </summary>
    public static class ChromeExtension
    {
        /// <summary>
        /// The flag travels in the booleans map, so true sends {"EnableDisableTracing": true}. The
        /// send task is returned unawaited, so the caller sees its completion and any fault.
        /// </summary>
        public static Task EnableDisableTracing(IClientDataModel clientDataModel, ISimulation simulation, bool enabled)
        {
            return clientDataModel.ClientDataAccess.SendExtensionUoW(
                extensionType: "Simulation.ChromeExtension",
                relatedSimulation: simulation,
                booleans: new Dictionary<string, bool>
                {
                    { "EnableDisableTracing", enabled }
                });
        }

        public static Task EnableChromeTracer(IClientDataModel clientDataModel, ISimulation simulation, string diagnosticsSettings)
        {
            // The diagnostics settings string is forwarded unchanged as the value of the
            // EnableChromeTracer key.
            return clientDataModel.ClientDataAccess.SendExtensionUoW(
                extensionType: "Simulation.ChromeExtension",
                relatedSimulation: simulation,
                strings: new Dictionary<string, string>
                {
                    { "EnableChromeTracer", diagnosticsSettings }
                });
        }

        public static Task ResetTrace(IClientDataModel clientDataModel, ISimulation simulation)
        {
            // Only the key selects the operation; the value simply repeats the key name.
            return clientDataModel.ClientDataAccess.SendExtensionUoW(
                extensionType: "Simulation.ChromeExtension",
                relatedSimulation: simulation,
                strings: new Dictionary<string, string>
                {
                    { "ResetTrace", "ResetTrace" }
                });
        }

        public static async Task<string> GetServerTrace(IClientDataModel clientDataModel, ISimulation simulation)
        {
            // PostExtensionUoW is used here instead of SendExtensionUoW because a reply is read.
            // ConfigureAwait(false) lets the rest of the method run off the caller's
            // synchronization context.
            var response = await clientDataModel.ClientDataAccess.PostExtensionUoW(
                extensionType: "Simulation.ChromeExtension",
                relatedSimulation: simulation,
                strings: new Dictionary<string, string>
                {
                    { "GetServerTrace", "GetServerTrace" }
                }).ConfigureAwait(false);

            // A reply without a ServerTrace entry yields an empty string rather than null or an
            // exception.
            return response.Strings.TryGetValue("ServerTrace", out var serverTrace) ? serverTrace : string.Empty;
        }

        public static async Task WriteInstantEvent(IClientDataModel clientDataModel, ISimulation simulation, string instantEvent, long timestamp, string context)
        {
            // Four string entries go out: the operation key, the event text, its context and the
            // timestamp as text, so 1234567 becomes "1234567".
            await clientDataModel.ClientDataAccess.SendExtensionUoW(
                extensionType: "Simulation.ChromeExtension",
                relatedSimulation: simulation,
                strings: new Dictionary<string, string>
                {
                    { "WriteInstantEvent", "WriteInstantEvent" },
                    { "InstantEvent", instantEvent },
                    { "Context", context },
                    { "Timestamp", timestamp.ToString() },
                }).ConfigureAwait(false);
        }
    }
}
