/*
 * Claims returned by the provider's userinfo endpoint for a token.
 */
using System.Collections.Generic;
using System.Security.Claims;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Wrappers.Models
{
    public class UserInfoDetails
    {
        public IEnumerable<Claim> Claims { get; set; }
    }
}
