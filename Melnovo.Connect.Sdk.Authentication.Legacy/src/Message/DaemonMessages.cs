using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Message
{
    /// <summary>
    /// Hands tokens kept by the caller to the daemon, which stores them and answers with a fresh
    /// access token.
    /// </summary>
    public class AttachTokenRequest : ClientDetailsMessage
    {
        public string RefreshToken { get; set; }
        public string AccessToken { get; set; }
    }

    public class GetSettingsRequest
    {
    }

    public class GetSettingsResponse
    {
        public Dictionary<string, string> Settings { get; set; }
    }

    /// <summary>
    /// Reply that carries nothing but its arrival.
    /// </summary>
    public class GeneralResponse
    {
    }
}
