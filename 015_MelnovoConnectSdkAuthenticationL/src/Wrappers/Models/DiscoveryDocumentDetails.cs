namespace Melnovo.Connect.Sdk.Authentication.Legacy.Wrappers.Models
{
    public class DiscoveryDocumentDetails
    {
        public string Issuer { get; set; }
        public string IntrospectionEndpoint { get; set; }
        public string UserInfoEndpoint { get; set; }
        public string JwksUri { get; set; }
    }
}
