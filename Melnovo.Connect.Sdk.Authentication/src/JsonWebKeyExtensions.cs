using IdentityModel;
using IdentityModel.Jwk;
using System;
using System.Security.Cryptography;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
	/// JsonWebKey Convenience Extensions class
	/// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class JsonWebKeyExtensions
    {
        /// <summary>
        /// Creates a new JSON Web Key for the Proof Key for code exchange.
        /// </summary>
        /// <returns>JsonWebKey.</returns>
        public static JsonWebKey Create()
        {
            // Key size in bits for the generated RSA key.
            const int keySize = 2048;

            // An ephemeral key is not persisted in a key container and is gone once the provider
            // is disposed.
            var csp = new CspParameters
            {
                Flags = CspProviderFlags.CreateEphemeralKey,
                KeyNumber = (int)KeyNumber.Signature
            };
            using (var rsaProvider = new RSACryptoServiceProvider(keySize, csp))
            {
                // Exports the full key pair, so the returned key holds modulus and exponent as well
                // as the private values.
                var parameters = rsaProvider.ExportParameters(true);

                var exponent = Base64Url.Encode(parameters.Exponent);
                var modulus = Base64Url.Encode(parameters.Modulus);

                return new JsonWebKey
                {
                    N = modulus,
                    E = exponent,
                    D = Base64Url.Encode(parameters.D),
                    P = Base64Url.Encode(parameters.P),
                    Q = Base64Url.Encode(parameters.Q),
                    DP = Base64Url.Encode(parameters.DP),
                    DQ = Base64Url.Encode(parameters.DQ),
                    QI = Base64Url.Encode(parameters.InverseQ),
                    Kid = CryptoRandom.CreateUniqueId(32),
                    Kty = JsonWebAlgorithmsKeyTypes.RSA,
                    Alg = "RS256"
                };
            }
        }

        /// <summary>
        /// Converts an instance of <see cref="JsonWebKey"/> to a key
        /// </summary>
        /// <param name="jwk">An instance of <see cref="JsonWebKey"/></param>
        /// <returns>A JSON Web Key</returns>
        public static string ToKey(this JsonWebKey jwk)
        {
            // Serializes the key to JSON, then Base64Url-encodes its UTF-8 bytes to give a
            // URL-safe string.
            return Base64Url.Encode(System.Text.Encoding.UTF8.GetBytes(Core.ConnectJsonConvert.SerializeObject(jwk)));
        }
    }
}
