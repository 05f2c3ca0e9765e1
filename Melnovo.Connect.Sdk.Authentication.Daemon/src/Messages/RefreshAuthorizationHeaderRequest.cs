/*
 * Adds nothing to UserAuthorizationHeaderRequest; only its type differs.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class RefreshAuthorizationHeaderRequest : UserAuthorizationHeaderRequest
    {
    }
}
