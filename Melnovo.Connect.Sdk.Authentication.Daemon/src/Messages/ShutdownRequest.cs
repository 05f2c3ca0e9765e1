/*
 * Field-free request sent by Shutdown, which returns the reply's Success.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class ShutdownRequest : BaseRequest
    {
    }
}
