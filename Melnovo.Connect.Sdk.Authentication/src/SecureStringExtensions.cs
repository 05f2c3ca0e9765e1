using IdentityModel;
using System;
using System.Net;
using System.Security;

namespace Melnovo.Connect.Sdk.Authentication
{
	/// <summary>
	/// SecureString Convenience Extensions class
	/// </summary>
	public static class SecureStringExtensions
    {
        /// <summary>
        /// One converter per thread, so concurrent conversions on different threads do not
        /// overwrite each other's value.
        /// </summary>
        [ThreadStatic]
        private static NetworkCredential _converter;

        private static NetworkCredential Converter
        {
            get
            {
                if (_converter == null)
                {
                    _converter = new NetworkCredential();
                }

                return _converter;
            }
        }

        /// <summary>
        /// Converts the SecureString to a string.
        /// </summary>
        /// <param name="str">The SecureString.</param>
        /// <returns>Returns the string representation of the SecureString.</returns>
        public static string ToInsecureString(this SecureString str)
        {
            if (str == null)
            {
                return null;
            }

            // Assigning one side of the credential replaces the other, so the read that follows
            // reflects this input.
            Converter.SecurePassword = str;
            return Converter.Password;
        }

        /// <summary>
        /// Converts the string to a SecureString.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns>Returns the SecureString.</returns>
        public static SecureString ToSecureString(this string str)
        {
            if (str == null)
            {
                return null;
            }

            // Each call returns the converter's current secure value for this string; a later call
            // on the same thread replaces the converter's contents.
            Converter.Password = str;
            return Converter.SecurePassword;
        }

        /// <summary>
        /// Converts the connection token.
        /// </summary>
        /// <param name="source">The source<see cref="ConnectionToken"/>.</param>
        /// <returns>The <see cref="ConnectionTokenSecure"/>.</returns>
        public static ConnectionTokenSecure ToConnectionTokenSecure(this ConnectionToken source)
        {
            // Null tokens map to null, and null fields inside map to null secure strings because
            // the conversion returns null for null input.
            if (source != null)
            {
                return new ConnectionTokenSecure
                {
                    AccessToken = source.AccessToken.ToSecureString(),
                    IdentityToken = source.IdentityToken.ToSecureString(),
                    RefreshToken = source.RefreshToken.ToSecureString(),
                    ExpiresAt = source.ExpiresAt
                };
            }

            return null;
        }

        /// <summary>
        /// Converts the connection token.
        /// </summary>
        /// <param name="source">The source<see cref="ConnectionTokenSecure"/>.</param>
        /// <returns>The <see cref="ConnectionToken"/>.</returns>
        public static ConnectionToken ToConnectionToken(this ConnectionTokenSecure source)
        {
            // Reverse of the secure conversion; the expiry is copied as is in both directions.
            if (source != null)
            {
                return new ConnectionToken
                {
                    AccessToken = source.AccessToken.ToInsecureString(),
                    IdentityToken = source.IdentityToken.ToInsecureString(),
                    RefreshToken = source.RefreshToken.ToInsecureString(),
                    ExpiresAt = source.ExpiresAt
                };
            }

            return null;
        }
    }
}
