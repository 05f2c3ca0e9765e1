namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.ComponentModel.Composition;
    using System.Configuration;

    /// <summary>
    /// Finds the server at the addresses of the client's settings, under the keys the server's own
    /// configuration gives its services (SimSessionBaseAddress, IDataBaseAddress,
    /// IBrowseBaseAddress); environment variables in them are expanded.
    /// </summary>
    [Export(typeof(IServerConnector))]
    public class ServerConnector : IServerConnector
    {
        public Tuple<string, string, string> GetServiceAddresses()
        {
            return Tuple.Create(
                GetAddress("SimSessionBaseAddress"),
                GetAddress("IDataBaseAddress"),
                GetAddress("IBrowseBaseAddress"));
        }

        /// <summary>
        /// The connector holds nothing of the connection.
        /// </summary>
        public void Disconnect()
        {
        }

        private static string GetAddress(string key)
        {
            var address = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrWhiteSpace(address))
            {
                throw new ServiceNotFoundException($"The setting {key} names no server address.");
            }

            return Environment.ExpandEnvironmentVariables(address);
        }
    }
}
