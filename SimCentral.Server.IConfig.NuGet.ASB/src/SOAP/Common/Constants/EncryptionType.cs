/*
 * A ushort-backed encryption type enum whose only member is None.
 */
namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Constants
{
    public enum EncryptionType : ushort
    {
        /// <summary>
        /// Being 0, None is also the default value of an unset EncryptionType.
        /// </summary>
        None = 0,
    }
}
