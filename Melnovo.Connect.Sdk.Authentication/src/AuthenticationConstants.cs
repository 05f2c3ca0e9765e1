/*
 * Named string constants: a default audience identifier and the bearer scheme name.
 */
namespace Melnovo.Connect.Sdk.Authentication
{
    public static class AuthenticationConstants
    {
        public const string DefaultAudienceId = "Default";
        public const string Bearer = "Bearer";
    }
}
