/*
 * Field-free request that GetAccessTokenAsync sends to get an AccessTokenResponse.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class UserAccessTokenRequest : BaseRequest
    {
    }
}
