using System;
using Melnovo.Connect.Sdk.Authentication;

namespace Melnovo.Connect.Sdk.Daemon.Legacy
{
    /// <summary>
    /// Adds the session expiry to the base token cache; null when no expiry is known.
    /// </summary>
    public interface ILegacyConnectionTokenCache : IConnectionTokenCache
    {
        /// <summary>    
        /// Expiry time for current session    
        /// </summary>    
        DateTime? ExpiryTime { get; set; }

        /// <summary>
        /// Refresh token of the current session; null when none is stored.
        /// </summary>
        string RefreshTokenLegacy { get; }
    }
}
