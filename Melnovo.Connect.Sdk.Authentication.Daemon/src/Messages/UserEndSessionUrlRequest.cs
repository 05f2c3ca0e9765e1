/*
 * Asks for the end-session URL; Confirm comes from GetEndSessionUrlAsync's argument.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class UserEndSessionUrlRequest : BaseRequest
    {
        public bool Confirm { get; set; }
    }
}
