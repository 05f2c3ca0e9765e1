using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.TokenHandler
{
    /// <summary>
    /// Every claim type is the shared prefix plus a short name, e.g. Prefix + "region" gives the
    /// region claim URI.
    /// </summary>
    public static class ConnectClaimTypes
    {
        /// <summary>
        /// The claim type prefix for MELNOVO Connect claims
        /// </summary>
        public const string Prefix = "https://connect.melnovo.com/claims/";

        /// <summary>
        /// The claim type for the MELNOVO Connect user
        /// </summary>
        public const string User = Prefix + "user";

        /// <summary>
        /// The claim type for the MELNOVO Connect account
        /// </summary>
        public const string Account = Prefix + "account";

        /// <summary>
        /// The claim type for the MELNOVO Connect membership
        /// </summary>
        public const string Membership = Prefix + "membership";

        /// <summary>
        /// The claim type for the MELNOVO Connect solution definition
        /// </summary>
        public const string SolutionDefinition = Prefix + "solutionDefinition";

        /// <summary>
        /// The claim type for the MELNOVO Connect solution
        /// </summary>
        public const string Solution = Prefix + "solution";

        /// <summary>
        /// The claim type for the MELNOVO Connect region
        /// </summary>
        public const string Region = Prefix + "region";
    }

    /// <summary>
    /// Chooses a validator from the token itself, its scope and the scope secret.
    /// </summary>
    public interface ITokenHandlerFactory
    {
        /// <summary>
        /// Creates a Token Validator based on the provided access token and scope
        /// </summary>
        /// <param name="accessToken">User's or App's access token to validate</param>
        /// <param name="scope">User's or App's scope created for downstream resource</param>
        /// <param name="scopeSecret">Secret for the user scopes to aid in JWT Signature Validation</param>
        /// <returns>The token validator to use</returns>
        ITokenValidator Create(string accessToken, string scope, string scopeSecret);
    }

    /// <summary>
    /// Validation runs asynchronously and reports the result as AuthenticationData instead of
    /// throwing.
    /// </summary>
    public interface ITokenValidator
    {
        /// <summary>
        /// Validates the token using the associated Token Validator
        /// </summary>
        /// <param name="token">User's or App's access token to validate</param>
        /// <param name="scope">User's or App's scope created for downstream resource</param>
        /// <param name="scopeSecret">Secret for the user scopes to aid in JWT Signature Validation</param>
        /// <returns>Authentication data describing the result of the validation</returns>
        Task<AuthenticationData> ValidateToken(string token, string scope, string scopeSecret);
    }
}
