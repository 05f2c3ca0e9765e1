using System;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Events
{
	/// <summary>
	/// EventArgs used for GetToken event
	/// </summary>
	public class GetTokenEventArgs : EventArgs
	{
		/// <summary>
		/// EventArgs for the GetToken event, indicating a failure to authenticate
		/// </summary>
		public GetTokenEventArgs() { }

		/// <summary>
		/// EventArgs for the GetToken event, containing a successful response
		/// </summary>
		/// <param name="data">Authentication data from the GetTokenResponse</param>
		/// <param name="connectionId">The connection ID for which a token was received</param>
		public GetTokenEventArgs(AuthenticationData data, string connectionId)
		{
			// IsError stays false here because Error is left null; only setting Error marks a
			// failure.
			Data = data;
			// May be null when the token was not for a shared connection.
			ConnectionId = connectionId;
		}

		/// <summary>
		/// Returns whether or not the response indicates failure
		/// </summary>
		public bool IsError { get { return Error != null; } }

		/// <summary>
		/// If this was an error, the exception from the authentication
		/// </summary>
		public Exception Error { get; set; }

		/// <summary>
		/// If successful, the retrieved tokens only.
		/// </summary>
		public AuthenticationData Data { get; set; }

		/// <summary>
		/// The connection ID for which a token was retrieved
		/// </summary>
		public string ConnectionId { get; set; }
	}
}
