/*
 * Sends each legacy token request to the daemon as one pipe message and converts the reply to the
 * response type. The pipe client is made on the first request and reused for every later one.
 */
using System;
using System.Collections.Generic;
using Melnovo.Connect.Sdk.Authentication.Daemon;
using Melnovo.Connect.Sdk.Authentication.Legacy.Batch;
using Melnovo.Connect.Sdk.Authentication.Legacy.Message;
using Melnovo.Connect.Sdk.Pipe;

namespace Melnovo.Connect.Sdk.Authentication.Legacy
{
	/// <summary>
	/// Sends the legacy requests to the daemon, starting the daemon on the first request when it
	/// does not answer.
	/// </summary>
	public class MelnovoConnectService : MelnovoConnectServiceBase
	{
		/// <summary>
		/// Built on first access, with no options, so the shared instance uses the default pipe
		/// name.
		/// </summary>
		private static readonly Lazy<MelnovoConnectService> _instance = new Lazy<MelnovoConnectService>(() => new MelnovoConnectService());
		private readonly string _pipeName;
		/// <summary>
		/// Null until the first Send; after that it holds the same client for the life of the
		/// service.
		/// </summary>
		private PipeClient _pipe;

		public MelnovoConnectService(MelnovoConnectServiceOptions options = null)
		{
			_pipeName = options?.PipeName;
		}

		public static MelnovoConnectService Instance => _instance.Value;

		public override GetTokenResponse GetAccessToken(GetTokenRequest request) => Send<GetTokenResponse>(request);

		public override GetTokenResponse AttachToken(AttachTokenRequest request) => Send<GetTokenResponse>(request);

		public override IEnumerable<BatchToken> LoadTokens() => Send<LoadTokensResponse>(new LoadTokensRequest()).Tokens;

		/// <summary>
		/// The empty reply is discarded, but waiting for it still means the call only returns after
		/// the daemon has answered. An exception sent back by the daemon is thrown here.
		/// </summary>
		public override void SaveTokens(IEnumerable<BatchToken> tokens) => Send<GeneralResponse>(new SaveTokensRequest(tokens));

		private T Send<T>(object request)
		{
			// ConnectPipe waits 100 ms, starts the daemon if needed, then waits up to 30 s. It
			// returns the client even if that wait fails; Send then retries for 1 s and throws
			// IOException.
			_pipe = _pipe ?? DaemonConnectionFactory.ConnectPipe(_pipeName ?? DaemonConnectionFactory.DefaultPipeName);
			return _pipe.Send<T>(request);
		}
	}
}
