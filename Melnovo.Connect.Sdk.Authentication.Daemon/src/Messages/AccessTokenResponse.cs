/*
 * Daemon reply; UserConnection returns its AccessToken as received.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class AccessTokenResponse : BaseResponse
    {
        public string AccessToken { get; set; } = null!;
    }
}
