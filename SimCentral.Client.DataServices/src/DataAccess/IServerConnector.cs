namespace SimCentral.Client.DataServices.DataAccess
{
    using System;

    /// <summary>
    /// Where the client finds the server.
    /// </summary>
    public interface IServerConnector
    {
        /// <summary>
        /// The addresses of the server's ISimSession, IData and IBrowse services, in that order.
        /// </summary>
        Tuple<string, string, string> GetServiceAddresses();

        /// <summary>
        /// Called when the client disconnects from the server.
        /// </summary>
        void Disconnect();
    }
}
