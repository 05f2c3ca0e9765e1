using Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage;

namespace Melnovo.Connect.Sdk.Daemon.Factories
{
    /// <summary>
    /// Factory for instantiating the refresh token storage
    /// </summary>
    public interface IRefreshTokenStorageFactory
    {
        /// <summary>
        /// Instantiate the refresh token storage with the connect client id
        /// </summary>
        /// <returns>IBaseFileSystemRefreshTokenStorage</returns>
        /// <param name="applicationUsageType">Specifies the application usage type. This is used to control how PCA API services types are accessed</param>
        IBaseFileSystemRefreshTokenStorage CreateTokenStorage(ApplicationUsageType applicationUsageType, string clientId = null);
    }
}
