/*
 * Field-free request that GetAuthorizationHeaderAsync sends for an AuthorizationHeaderResponse.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class UserAuthorizationHeaderRequest : BaseRequest
    {
    }
}
