/*
 * Plain message types for loading and saving tokens, logout, ping and shutdown. The token-list
 * messages keep the sequence they are given rather than copying it.
 */
using Melnovo.Connect.Sdk.Authentication.Legacy.Batch;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Message
{
	public class IntrospectTokenResponse : GetTokenResponse
	{
		public IntrospectTokenResponse() { }
	}

	public class LoadTokensRequest
	{
		public LoadTokensRequest() { }
	}

	public class LoadTokensResponse
	{
		public LoadTokensResponse(System.Collections.Generic.IEnumerable<BatchToken> tokens)
		{
			Tokens = tokens;
		}

		public System.Collections.Generic.IEnumerable<BatchToken> Tokens { get; set; }
	}

	public class LogoutRequest : IConnectionMessage
	{
		public string ConnectionId { get; set; }
		public string ClientId { get; set; }

		public LogoutRequest() { }
	}

	public class LogoutResponse
	{
		public LogoutResponse() { }
	}

	public class PingResponse
	{
		public PingResponse()
		{
			// Records the id of the process that builds the response, so the receiver learns which
			// process answered.
			Pid = System.Diagnostics.Process.GetCurrentProcess().Id;
		}

		public int Pid { get; set; }
	}

	public class SaveTokensRequest
	{
		public SaveTokensRequest(System.Collections.Generic.IEnumerable<BatchToken> tokens)
		{
			Tokens = tokens;
		}

		public System.Collections.Generic.IEnumerable<BatchToken> Tokens { get; }
	}

	public class ShutdownRequest
	{
		public ShutdownRequest() { }
	}
}
