/*
 * Adds nothing to UserAccessTokenRequest; only its type name tells them apart.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class RefreshAccessTokenRequest : UserAccessTokenRequest
    {
    }
}
