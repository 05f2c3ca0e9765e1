/*
 * Reply to a store request; StoreAsync discards it without checking Success.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon.Messages
{
    public class StoreResponse : BaseResponse
    {
    }
}
