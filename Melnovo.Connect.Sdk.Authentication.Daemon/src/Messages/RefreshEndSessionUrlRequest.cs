/*
 * Adds nothing to UserEndSessionUrlRequest; it inherits the Confirm flag.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class RefreshEndSessionUrlRequest : UserEndSessionUrlRequest
    {
    }
}
