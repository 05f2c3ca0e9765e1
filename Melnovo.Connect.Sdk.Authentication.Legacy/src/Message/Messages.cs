/*
 * Plain data carriers for token and context-switch messages: each request that derives from
 * ClientDetailsMessage carries ClientDetails and a ConnectionId, and its parameterless constructor
 * chains to the base so AuthRefreshTokens starts true. GetTokenResponse returns AuthenticationData
 * under a ConnectionId.
 */
using Melnovo.Connect.Sdk.Pipe;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Message
{
    public abstract class ClientDetailsMessage : IClientDetailsMessage
    {
        protected ClientDetailsMessage()
        {
            // Every derived request starts with this flag set, so callers must set it to false
            // explicitly to turn it off.
            AuthRefreshTokens = true;
        }

        public ClientDetails ClientDetails { get; set; }
        public string ConnectionId { get; set; }
        public bool AuthRefreshTokens { get; set; }
    }

    public class GetTokenRequest : ClientDetailsMessage
    {
        public GetTokenRequest()
           : base()
        {
        }
    }

    public class SwitchUserRequest : ClientDetailsMessage
    {
        public SwitchUserRequest()
           : base()
        {
        }
    }

    public class SwitchUserContextRequest : ClientDetailsMessage
    {
        public SwitchUserContextRequest()
           : base()
        {
        }
    }

    /// <summary>
    /// Adds AccountId and ForceHint to the shared client details.
    /// </summary>
    public class SwitchToAccountRequest : ClientDetailsMessage
    {
        public string AccountId { get; set; }
        public bool ForceHint { get; set; }
        public SwitchToAccountRequest()
           : base()
        {
        }
    }

    public class SwitchToSolutionRequest : ClientDetailsMessage
    {
        public string SolutionId { get; set; }
        public bool ForceHint { get; set; }
        public SwitchToSolutionRequest()
           : base()
        {
        }
    }
    /// <summary>
    /// Implements IConnectionMessage rather than IClientDetailsMessage, so it carries a
    /// ConnectionId but no ClientDetails.
    /// </summary>
    public class GetTokenResponse : IConnectionMessage
    {
        public AuthenticationData AuthenticationData { get; set; }
        public string ConnectionId { get; set; }
    }

    /// <summary>
    /// Stands alone with no base class or interface, so it has no ConnectionId or refresh flag.
    /// </summary>
    public class IntrospectTokenRequest
    {
        public string AccessToken { get; set; }
        public string Scope { get; set; }
        public string ScopeSecret { get; set; }
    }
}
