/*
 * A contract for listing every stored refresh token with the application id it belongs to.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Authentication;

namespace Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage
{
public interface IBatchRefreshTokenStorage  {

    Task<IEnumerable<ApplicationRefreshToken>> GetAllRefreshTokens();
}
}
