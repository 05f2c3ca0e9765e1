/*
 * Tries to parse a string as a JWT without validating its signature or lifetime.
 */
using System.IdentityModel.Tokens.Jwt;

namespace Melnovo.Connect.Sdk.Authentication
{
    internal static class StringExtensions
    {
        public static bool IsJwt(this string input, out JwtSecurityToken token)
        {
            // Set first so the out value is null whenever false is returned.
            token = null;
            var handler = new JwtSecurityTokenHandler();
            if (!handler.CanReadToken(input))
            {
                return false;
            }

            token = handler.ReadJwtToken(input);
            return true;
        }
    }
}
