using System;
using Melnovo.Connect.Sdk.Core;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// Represents an connection token
    /// </summary>
    public class ConnectionToken
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionToken"/> class.
        /// </summary>
        public ConnectionToken()
        {
            // Defaults to local now, so a new token counts as already expired until a real expiry
            // is set.
            ExpiresAt = DateTime.Now;
        }

        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        /// <value>The access token.</value>
        public string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets the identity token.
        /// </summary>
        /// <value>The identity token.</value>
        public string IdentityToken { get; set; }

        /// <summary>
        /// Gets or sets the refresh token.
        /// </summary>
        /// <value>The refresh token.</value>
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets the expires at.
        /// </summary>
        /// <value>The expires at.</value>
        public DateTime ExpiresAt { get; set; }
    }
}
