/*
 * Builds the user connection for an authentication request. The two interactive usage types get a
 * connection backed by a login dialog, and the non-interactive type gets one that only uses
 * refresh tokens. Each connection gets refresh-token storage from the injected factory, keyed by
 * usage type and client id, plus its own new HttpClient. The two-argument overload supplies a new
 * default token cache.
 */
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Winforms.Edge;

namespace Melnovo.Connect.Sdk.Daemon.Factories
{
    public class ConnectionFactory : IConnectionFactory
    {
        private readonly IRefreshTokenStorageFactory _refreshTokenStorageFactory;
        private readonly ILoginDialogFactory _loginDialogFactory;

        public ConnectionFactory(IRefreshTokenStorageFactory refreshTokenStorageFactory, ILoginDialogFactory loginDialogFactory)
        {
            _refreshTokenStorageFactory = refreshTokenStorageFactory;
            _loginDialogFactory = loginDialogFactory;
        }

        public async Task<IUserConnection> CreateAsync(AuthenticationOptions options, IConnectionTokenCache cache, ApplicationUsageType applicationUsageType)
        {
            // Storage is created before the switch. With the RefreshTokenStorageFactory shown
            // here, an undefined usage type throws InvalidEnumArgumentException at this point,
            // before the default branch is reached.
            var storage = _refreshTokenStorageFactory.CreateTokenStorage(applicationUsageType, clientId: options.ClientId);

            switch (applicationUsageType)
            {
                case ApplicationUsageType.InteractiveLocal:
                case ApplicationUsageType.InteractiveMachine:
                    // The options are cast to LoginDialogOptions, so interactive types need
                    // options of that type or the cast throws.
                    return new UserConnection(options, new System.Net.Http.HttpClient(), await _loginDialogFactory.CreateAsync((LoginDialogOptions)options), storage, cache);
                case ApplicationUsageType.NonInteractive:
                    return new RefreshTokenConnection(options, new System.Net.Http.HttpClient(), storage, cache);
                default:
                    throw new System.InvalidOperationException($"{applicationUsageType} is not supported");
            }
        }

        public Task<IUserConnection> CreateAsync(AuthenticationOptions options, ApplicationUsageType applicationUsageType)
        {
            return CreateAsync(options, new DefaultConnectionTokenCache(), applicationUsageType);
        }
    }
}
