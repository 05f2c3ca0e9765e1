/*
 * Maps a usage type to where refresh tokens are kept. Local interactive use gets per-user profile
 * storage, machine and non-interactive use get program-data storage, and any value outside the
 * enum throws InvalidEnumArgumentException.
 */
using System.ComponentModel;
using Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage;

namespace Melnovo.Connect.Sdk.Daemon.Factories
{
    public class RefreshTokenStorageFactory : IRefreshTokenStorageFactory
    {
        /// <summary>
        /// clientId may be left null, as the batch token load does.
        /// </summary>
        public IBaseFileSystemRefreshTokenStorage CreateTokenStorage(ApplicationUsageType applicationUsageType, string clientId = null)
        {
            switch (applicationUsageType)
            {
                case ApplicationUsageType.InteractiveLocal:
                    return new UserProfileRefreshTokenStorage(clientId);
                case ApplicationUsageType.NonInteractive:
                case ApplicationUsageType.InteractiveMachine:
                    return new ProgramDataRefreshTokenStorage(clientId);
                default:
                    throw new InvalidEnumArgumentException(nameof(applicationUsageType), (int)applicationUsageType, typeof(ApplicationUsageType));
            }
        }
    }
}
