/*
 * Issuer from discovery, the only value the JWT check uses.
 */
namespace Melnovo.Connect.Sdk.Authentication.Legacy.Wrappers.Models
{
    public class DiscoveryDocumentDetails
    {
        public string Issuer { get; set; }
    }
}
