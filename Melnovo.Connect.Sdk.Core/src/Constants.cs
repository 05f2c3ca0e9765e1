/*
 * Holds a shared constant, a URI prefix named for claims.
 */
namespace Melnovo.Connect.Sdk.Core
{
    public static class Constants
    {
        public const string ConnectClaimsNamespace = "https://connect.melnovo.com/claims/";
    }
}
