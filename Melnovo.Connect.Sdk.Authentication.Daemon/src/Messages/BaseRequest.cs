/*
 * Empty base type for the request messages sent over the pipe.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class BaseRequest
    {
    }
}
