using System;
using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.Authentication.Legacy
{
	/// <summary>
	/// The client a legacy request signs in for.
	/// </summary>
	public class ClientDetails
	{
		public string ClientId { get; set; }
		public string ClientSecret { get; set; }
		public IEnumerable<string> Scopes { get; set; }
		public Uri RedirectUri { get; set; }
		public bool AllowSingleSignOnUsingOSPrimaryAccount { get; set; }
	}
}
