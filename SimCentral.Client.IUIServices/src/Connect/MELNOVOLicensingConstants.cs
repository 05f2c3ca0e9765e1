namespace SimCentral.Client.IUIServices.Connect
{
    /// <summary>
    /// Names and default values used for licensing and sign-in.
    /// </summary>
    public static class MELNOVOLicensingConstants
    {
        /// <summary>
        /// Name of the environment variable that holds the license server list.
        /// </summary>
        public const string AlsLicensingEnvVariable = "MELNOVO_LICENSE_SERVER_LIST";

        /// <summary>
        /// Name of the environment variable that can supply the sign-in authority URL.
        /// </summary>
        public const string MelnovoConnectAuthorityUrlVariable = "MELNOVO_CONNECT_AUTHORITY_URL";

        /// <summary>
        /// Default authority URL used when no other value is supplied.
        /// </summary>
        public const string MelnovoConnectAuthorityUrl = "https://signin.identity.example";
    }
}
