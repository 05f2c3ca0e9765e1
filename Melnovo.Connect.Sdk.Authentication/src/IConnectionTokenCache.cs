/*
 * A cache for a single token: check whether it is initialized and valid, then get or replace the
 * stored ConnectionToken.
 */
namespace Melnovo.Connect.Sdk.Authentication
{
    public interface IConnectionTokenCache
    {
        bool Initialized();
        bool Valid();

        ConnectionToken Get();
        void Set(ConnectionToken token);
    }
}
