/*
 * A refresh-token storage value tagged with the application id it was loaded for.
 */
using System.Diagnostics.CodeAnalysis;

namespace Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage
{
    [ExcludeFromCodeCoverage]
    public class ApplicationRefreshToken: RefreshTokenStorageValue
    {
        public string ApplicationId { get; set; }
    }
}
