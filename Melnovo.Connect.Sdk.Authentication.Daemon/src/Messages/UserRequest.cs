/*
 * Field-free request sent by GetUserAsync; the reply is a UserResponse.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class UserRequest : BaseRequest
    {
    }
}
