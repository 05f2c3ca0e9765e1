using System;
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// Represents an implementation of <see cref="IConnection" /> for machine to machine accounts via account access tokens.
    /// </summary>
    /// <seealso cref="AccessTokenConnection" />
    public class AccountAccessTokenConnection : AccessTokenConnection
    {
        private readonly string _aat;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountAccessTokenConnection"/> class.
        /// </summary>
        /// <param name="options">The connection configuration options.</param>
        public AccountAccessTokenConnection(AuthenticationOptions options) : base(options?.AccountAccessToken)
        {
            // The base constructor has already run with a possibly null token, so validation
            // happens only after it and must throw before the field is set.
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            if (string.IsNullOrWhiteSpace(options.AccountAccessToken))
            {
                // Whitespace-only tokens are rejected as well as null or empty ones.
                throw new ArgumentException(nameof(options.AccountAccessToken));
            }

            _aat = options.AccountAccessToken;
        }

        /// <summary>
        /// Returns the AAT
        /// </summary>
        /// <returns>AAT</returns>
        public override Task<string> GetAccessTokenAsync()
        {
            // Returns this class's own copy of the token, which equals the value passed to the
            // base constructor.
            return Task.FromResult(_aat);
        }
    }
}
