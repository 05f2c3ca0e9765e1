/*
 * Options request that UserConnection sends on Connect, adding login dialog settings.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class UserOptionsRequest : BaseOptionsRequest
    {
        public DaemonLoginDialogOptions DialogOptions { get; set; } = null!;
    }
}
