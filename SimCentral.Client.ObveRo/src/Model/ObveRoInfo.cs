using System.Collections.Generic;
using System.ComponentModel;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ObveRo.Model
{
    /// <summary>
    /// The integration data of a simulation: the plant area its cases are published for.
    /// </summary>
    public interface IObveRoInfo : INotifyPropertyChanged
    {
        string PlantArea { get; set; }
    }

    /// <summary>
    /// A simulation's integration data, kept as a data extension of the simulation.
    /// </summary>
    public class ObveRoInfo : NotificationObject, IObveRoInfo
    {
        private string plantArea = string.Empty;

        public string PlantArea
        {
            get => plantArea;
            set => SetProperty(ref plantArea, value ?? string.Empty);
        }
    }

    public static class ObveRoInfoHelper
    {
        /// <summary>
        /// Gets the simulation's integration data, made (empty) the first time it is asked for.
        /// </summary>
        public static IObveRoInfo GetObveRoInfo(this ISimulation simulation)
        {
            var info = simulation.GetExtension<ObveRoInfo>();
            if (info == null)
            {
                info = new ObveRoInfo();
                simulation.AddExtension(info);
            }

            return info;
        }
    }

    /// <summary>
    /// How the add-in reaches the integration service.
    /// </summary>
    public enum ServerConnectionType
    {
        /// <summary>A service at the private service location.</summary>
        PrivateService,

        /// <summary>The service through MELNOVO Connect, signed in with the Connect solution token.</summary>
        MelnovoConnectWithServiceToken,
    }

    public static class MelnovoCommonConstants
    {
        /// <summary>
        /// The server connection types with their display names.
        /// </summary>
        public static IDictionary<ServerConnectionType, string> ServerConnections { get; } = new Dictionary<ServerConnectionType, string>
        {
            { ServerConnectionType.PrivateService, "Private service" },
            { ServerConnectionType.MelnovoConnectWithServiceToken, "MELNOVO Connect with service token" },
        };
    }
}
