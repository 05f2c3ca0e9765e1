/*
 * Field-free request sent by StoreAsync; the reply is a StoreResponse.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class UserStoreRequest : BaseRequest
    {
    }
}
