/*
 * Request carrying authentication options; Connect sends a subclass of it.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class BaseOptionsRequest : BaseRequest
    {
        public AuthenticationOptions Options { get; set; } = null!;
    }
}
