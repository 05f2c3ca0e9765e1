namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Constants
{
    /// <summary>
    /// The type of credential
    /// </summary>
    public enum CredentialType : ushort
    {
        /// <summary>
        /// Values are explicit so the wire values stay fixed if members are reordered.
        /// </summary>
        UsernamePassword = 0,
        X509Certificate = 1,
        SamlToken = 2,
        /// <summary>
        /// 65535, the ushort maximum, marks any credential type not listed.
        /// </summary>
        Other = 65535
    }
}
