namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// An object containing the storage value for the refresh token.
    /// This contains more properties that can be updated in future releases.
    /// </summary>
    public class RefreshTokenStorageValue
    {
        /// <summary>
        /// Gets or sets the refresh token.
        /// </summary>
        /// <value>The refresh token.</value>
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        /// <value>The access token.</value>
        public string AccessToken { get; set; }
    }
}
