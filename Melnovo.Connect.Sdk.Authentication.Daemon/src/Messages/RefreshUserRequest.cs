/*
 * Adds nothing to UserRequest; only its type name distinguishes it.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class RefreshUserRequest : UserRequest
    {
    }
}
