/*
 * Adds nothing to BaseOptionsRequest; only its type name distinguishes it.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class RefreshOptionsRequest : BaseOptionsRequest
    {
    }
}
