using Melnovo.Connect.Sdk.Authentication;
using System;
using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.Daemon.Legacy
{
    public class LegacyConnectionTokenCache : ILegacyConnectionTokenCache
    {
        /// <summary>
        /// Key is the early cutoff and value the protected token. Null means nothing is stored.
        /// </summary>
        private KeyValuePair<DateTime, ConnectionTokenSecure>? _tokenCache = null;

        public DateTime? ExpiryTime
        {
            get; set;
        }

        public string RefreshTokenLegacy => Get()?.RefreshToken;

        public ConnectionToken Get() {
            if (!this._tokenCache.HasValue) {
                return null;
            }

            return this._tokenCache.Value.Value.ToConnectionToken();
        }

        public bool Initialized() {
            return _tokenCache.HasValue;
        }

        public void Set(ConnectionToken token) {
            if (token == null) {
                // A null token clears the stored token but leaves ExpiryTime as it was.
                _tokenCache = null;
                return;
            }

            // Stores a cutoff five minutes before the real expiry, so Valid turns false early: a
            // token expiring at 12:00 stops being valid after 11:55.
            this.ExpiryTime = token.ExpiresAt.AddMinutes(-5);
            _tokenCache = new KeyValuePair<DateTime, ConnectionTokenSecure>(this.ExpiryTime.Value,
                token.ToConnectionTokenSecure());
        }

        public bool Valid() {
            // As this is the legacy token cache we don't bother checking if it is
            // the correct base url, we know it's the only cache being used.
            if (this.Get() != null) {
                // The cutoff moment itself still counts as valid.
                return DateTime.Now <= _tokenCache.Value.Key;
            }
            else {
                return false;
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first Dispose do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    this._tokenCache?.Value?.Dispose();
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
