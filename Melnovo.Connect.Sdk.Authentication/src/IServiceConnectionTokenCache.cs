/*
 * A token cache keyed by audience id, with the same check, get and set operations as the
 * single-token cache.
 */
namespace Melnovo.Connect.Sdk.Authentication
{
    public interface IServiceConnectionTokenCache
    {
        bool Initialized(string audienceId);
        bool Valid(string audienceId);

        ConnectionToken Get(string audienceId);
        void Set(ConnectionToken token, string audienceId);
    }
}
