using System;

namespace Melnovo.Connect.Sdk.Authentication.Legacy
{
	/// <summary>
	/// Tokens of a legacy request, or the reason there are none.
	/// </summary>
	public class AuthenticationData
	{
		public string AccessToken { get; set; }
		public string RefreshToken { get; set; }
		public DateTime? AccessTokenExpiresAt { get; set; }
		public bool Success { get; set; }
		public string ErrorMessage { get; set; }
	}
}
