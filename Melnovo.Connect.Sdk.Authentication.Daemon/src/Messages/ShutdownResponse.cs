/*
 * Reply to ShutdownRequest; Shutdown returns only its Success flag.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class ShutdownResponse : BaseResponse
    {
    }
}
