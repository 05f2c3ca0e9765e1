/*
 * Holds two byte arrays, a data payload and an initialization vector.
 */
namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Security
{
    public class ConnectionAuthenticationData
    {
        public byte[] Data { get; set; }
        public byte[] InitializationVector { get; set; }
    }
}
