using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// The client side of the managers' data, which the UseClientAccess paths work on, and the
    /// reading of a call's options.
    /// </summary>
    public partial class SimulationManager
    {
        internal static ClientDataConnector DataConnector => new ClientDataConnector(SystemHelper.Instance.Value.GeHelper<SimulationManager>().clientDataModel);

        /// <summary>
        /// Whether the call's options ask to work offline (Offline) and to unblock the client's
        /// callbacks (ShouldUnblock); false where they say nothing.
        /// </summary>
        private (bool offLine, bool shouldUnblock) GetOfflineSettings(object apiOptions)
        {
            JObject options = apiOptions == null || apiOptions is string ? new JObject() : JObject.FromObject(apiOptions);
            return ((bool?)options["Offline"] ?? false, (bool?)options["ShouldUnblock"] ?? false);
        }
    }

    internal static class Extensions
    {
        /// <summary>
        /// The timeout the call's options give (an ApiOptions, a number, or an object or JSON text
        /// with Timeout), else defaultTimeout.
        /// </summary>
        public static int GetTimeout(object apiOptions, int defaultTimeout)
        {
            if (apiOptions == null)
            {
                return defaultTimeout;
            }

            if (apiOptions is ApiOptions options)
            {
                return options.Timeout ?? defaultTimeout;
            }

            if (double.TryParse(apiOptions.ToString(), out double timeout))
            {
                return (int)timeout;
            }

            var given = new ApiOptions();
            given.UpdateFromApiOptionLike(apiOptions);
            return given.Timeout ?? defaultTimeout;
        }
    }

    /// <summary>
    /// The client's model of the simulations and libraries, edited as the desktop client edits it.
    /// </summary>
    internal class ClientDataConnector
    {
        public ClientDataConnector(IClientDataModel clientDataModel)
        {
            Library = new LibraryDataConnector(clientDataModel);
        }

        public LibraryDataConnector Library { get; }
    }

    internal class LibraryDataConnector
    {
        private readonly IClientDataModel clientDataModel;

        public LibraryDataConnector(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        /// <summary>
        /// Sets one parameter of each named component of a fluid type, each to its value, through
        /// the component on the client; true for each component the server took the value for.
        /// One component gives one bool.
        /// </summary>
        public object UpdateComponentData(string libName, string fluidName, string[] componentNames, string parameterName, string[] parameterValues)
        {
            ILibrary library = clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("Library " + libName + " doesn't exists", nameof(libName));
            IFluidType fluid = library.FluidTypes.FirstOrDefault(f => string.Equals(f.Name, fluidName, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("Library " + libName + " doesn't contain " + fluidName, nameof(fluidName));

            var result = new bool[componentNames.Length];
            for (int i = 0; i < componentNames.Length; i++)
            {
                IFluidComponent component = fluid.FluidComponents.GetSimObject(componentNames[i]);
                result[i] = component != null && component.UpdateValueOnServer(parameterName, parameterValues[i]).Result;
            }

            Waiter.WaitForResult(clientDataModel.ClientDataAccess);
            return result.Length > 1 ? result : (object)result[0];
        }
    }
}
