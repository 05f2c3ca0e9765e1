/*
 * Adds nothing to UserStoreRequest; only its type name distinguishes it.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class RefreshStoreRequest : UserStoreRequest
    {
    }
}
