/*
 * Daemon reply; UserConnection returns its AuthorizationHeader as received.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class AuthorizationHeaderResponse : BaseResponse
    {
        public string AuthorizationHeader { get; set; } = null!;
    }
}
