/*
 * Keeps connection tokens in memory, one entry per audience key, and every overload maps a null
 * audience to the key "Default". Set stores each token as a ConnectionTokenSecure together with a
 * cutoff five minutes before its ExpiresAt, Valid compares the current local time with that
 * cutoff, and Get turns the stored entry back into a ConnectionToken. Replacing or clearing an
 * entry disposes the old secure copy first, and Dispose disposes every copy still held.
 */
using System;
using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.Authentication
{
    public class DefaultConnectionTokenCache : IConnectionTokenCache, IServiceConnectionTokenCache, IDisposable
    {
        /// <summary>
        /// The pair's Key is the early cutoff time, not the token's real expiry.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<DateTime, ConnectionTokenSecure>> _tokenCache = new Dictionary<string, KeyValuePair<DateTime, ConnectionTokenSecure>>();
        public ConnectionToken? Get() => Get(null);

        public ConnectionToken? Get(string? audienceId)
        {
            audienceId = audienceId ?? "Default";

            if (!_tokenCache.TryGetValue(audienceId, out var tokenEntry))
                return null;

            return tokenEntry.Value.ToConnectionToken();
        }

        public bool Initialized() => Initialized(null);

        public bool Initialized(string? audienceId)
        {
            audienceId = audienceId ?? "Default";
            return _tokenCache.ContainsKey(audienceId);
        }

        public void Set(ConnectionToken? token) => Set(token, null);

        public void Set(ConnectionToken? token, string? audienceId)
        {
            audienceId = audienceId ?? "Default";

            if (_tokenCache.TryGetValue(audienceId, out var v))
            {
                // The old entry is disposed before it is removed, so passing a null token just
                // clears that audience.
                v.Value.Dispose();
                _tokenCache.Remove(audienceId);
            }

            // A token with ExpiresAt of 10:00 gets a cutoff of 09:55, so Valid turns false five
            // minutes early.
            if (token != null)
                _tokenCache[audienceId] = new KeyValuePair<DateTime, ConnectionTokenSecure>(token.ExpiresAt.AddMinutes(-5), token.ToConnectionTokenSecure());
        }

        public bool Valid() => Valid(null);

        public bool Valid(string? audienceId)
        {
            audienceId = audienceId ?? "Default";

            if (_tokenCache.ContainsKey(audienceId))
                return DateTime.Now <= _tokenCache[audienceId].Key;

            return false;
        }

        private bool _disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Dispose the members
                    foreach (var audience in _tokenCache)
                        audience.Value.Value.Dispose();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
