namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Constants
{
    /// <summary>
    /// The status of a requesting user's credentials
    /// </summary>
    public enum CredentialValidity : ushort
    {
        /// <summary>
        /// Only zero means valid; every nonzero value is an invalid or unknown state.
        /// </summary>
        UserIdentityValid = 0,
        UserIdentityInvalid_BadPassword = 1,
        UserIdentityInvalid_NoUser = 2,
        UserIdentityInvalid_CannotAuthenticate = 3,
        /// <summary>
        /// 65535 is the unknown value, matching the convention of the other enums.
        /// </summary>
        UesrIdentityValidityUnknown = 65535
    }
}
