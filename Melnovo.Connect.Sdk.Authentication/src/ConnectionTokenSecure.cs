using System;
using System.Security;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// The same as ConnectionToken but the values are SecureString instead of string
    /// This is done where we don't want the tokens to exist in memory as plain text for long periods
    /// </summary>
    public class ConnectionTokenSecure : IDisposable
    {
        /// <summary>
        /// ExpiresAt starts at the current local time, not DateTime.MinValue, until a caller sets
        /// the real expiry.
        /// </summary>
        public ConnectionTokenSecure()
        {
            ExpiresAt = DateTime.Now;
        }
        private bool _disposedValue;

        public SecureString? AccessToken { get; set; }
        public SecureString? IdentityToken { get; set; }
        public SecureString? RefreshToken { get; set; }
        public DateTime ExpiresAt { get; set; }

        /// <summary>
        /// Disposes the three secure strings once; later calls do nothing. This class has no
        /// finalizer, so the false path only marks it disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Dispose the members
                    AccessToken?.Dispose();
                    IdentityToken?.Dispose();
                    RefreshToken?.Dispose();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
