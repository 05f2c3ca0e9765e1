using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// Represents options for creating an authentication connection
    /// </summary>
    public class AuthenticationOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationOptions"/> class.
        /// </summary>
        public AuthenticationOptions()
        {
            // Defaults apply only when the options are built with this constructor; assigning null
            // afterwards replaces them.
            Scopes = new List<string>() { "ac_am" };
            // Used whenever no entry in the additional audiences matches a service.
            Audience = "https://api.connect.melnovo.com";
            // Relative path appended to the authority when the discovery document has no
            // end-session endpoint.
            EndSessionPath = "v2/logout";
        }

        /// <summary>
        /// Gets or sets the base URI for the connection
        /// </summary>
        public string Authority { get; set; }

        /// <summary>
        /// Gets or sets the identifier of this connection
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the client secret for this connection
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// Gets or sets the list of scopes needed for authentication
        /// </summary>
        public IEnumerable<string> Scopes { get; set; }

        /// <summary>
        /// Gets or sets the audience.
        /// </summary>
        /// <value>The audience.</value>
        public string Audience { get; set; }

        /// <summary>
        /// Gets or sets the additional audiences mapped to an optional service ID
        /// will default to <code>Audience</code>
        /// </summary>
        /// <value>The additional audiences.</value>
        public Dictionary<string, string> AdditionalAudiences { get; set; }

        /// <summary>
        /// Gets or sets the additional scopes mapped to an optional service ID
        /// will default to <code>Scopes</code>
        /// </summary>
        /// <value>The additional scopes.</value>
        public Dictionary<string, IEnumerable<string>> AdditionalScopes { get; set; }

        /// <summary>
        /// Gets or sets the end session path
        /// </summary>
        public string EndSessionPath { get; set; }

        /// <summary>
        /// Gets or sets the account access token. This is used for an AccountAccessTokenConnection.
        /// </summary>
        public string AccountAccessToken { get; set; }

        /// <summary>
        /// A flag that determines if an exception is thrown if a login does not return the context claims. This is used when logging
        /// into a tenant, namespace, or datacenter context.
        /// </summary>
        public bool ValidateMissingContextClaims { get; set; }

        /// <summary>
        /// A flag that determines if all endpoints in the OpenId Discovery document are verified reachable on startup or on login.
        /// An exception is thrown if any endpoint is not reachable.
        /// Set to false if an endpoint should not exist and ignore the exception.
        /// </summary>
        public bool ValidateEndpointsInDisoveryDocument { get; set; }
    }
}
