using System.Collections.Generic;
using Melnovo.Connect.Sdk.Authentication.Legacy.Batch;
using Melnovo.Connect.Sdk.Authentication.Legacy.Message;

namespace Melnovo.Connect.Sdk.Authentication.Legacy
{
	/// <summary>
	/// The legacy token service as the batch classes use it.
	/// </summary>
	public abstract class MelnovoConnectServiceBase
	{
		public abstract GetTokenResponse GetAccessToken(GetTokenRequest request);

		public abstract GetTokenResponse AttachToken(AttachTokenRequest request);

		public abstract IEnumerable<BatchToken> LoadTokens();

		public abstract void SaveTokens(IEnumerable<BatchToken> tokens);
	}
}
