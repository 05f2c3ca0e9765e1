/*
 * Reply to an options request; Connect reads Success, not IsNewConnection.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class OptionsResponse : BaseResponse
    {
        public bool IsNewConnection { get; set; }
    }
}
