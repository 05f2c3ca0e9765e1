using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

namespace SimCentral.Client.IUIServices.Connect
{
    /// <summary>
    /// Enum to specify the status of connection for MELNOVO authorization.
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// Reported through INotifyPropertyChanged so bindings follow sign-in and sign-out.
        /// </summary>
        Connected,
        Disconnected
    }

    /// <summary>
    /// Provides methods for sign-in and sign-out from MELNOVO Authorization.
    /// </summary>
    public interface IAVEVAConnect : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets MELNOVO authorization connection status.
        /// </summary>
        ConnectionStatus ConnectionStatus { get; }

        /// <summary>
        /// Return user token for the server.
        /// </summary>
        /// <param name="accountId">User account</param>
        /// <returns>User token</returns>
        string GetUserToken(string accountId);

        /// <summary>
        /// Sets solution token by using the user token and solution name.
        /// </summary>
        /// <param name="solutionName">Name of the solution provided in the ConnectServices.cfg file</param>
        /// <param name="token">User token.</param>
        void SetSolutionToken(string solutionName, string token);

        /// <summary>
        /// Disconnet from MELNOVO authority.
        /// </summary>
        /// <returns>Task for signout</returns>
        Task SignOut();

        /// <summary>
        /// Gets user info from the client.
        /// </summary>
        /// <returns>Data type with tenant id, MELNOVO ID, user id, user name and avatar stream</returns>
        (string, string, string, string, Stream) GetUserInfo();

        /// <summary>
        /// Gets the connection url for MELNOVO connect.
        /// </summary>
        /// <returns>Connection Url</returns>
        System.UriBuilder GetConnectBasePath();
    }
}
