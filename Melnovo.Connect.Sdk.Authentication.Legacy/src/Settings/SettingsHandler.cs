using Melnovo.Connect.Sdk.Authentication.Daemon;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Settings
{
	/// <summary>
	/// Reads the settings from the environment: MELNOVO_CONNECT_AUTHORITY_URL (the client's
	/// default authority when unset) and MELNOVO_CONNECT_STAGE.
	/// </summary>
	public class SettingsHandler : ISettingsHandler
	{
		private const string AuthorityVariable = "MELNOVO_CONNECT_AUTHORITY_URL";
		private const string DefaultAuthority = "https://signin.identity.example";

		public SettingsHandler()
		{
			RefreshSettings();
		}

		public Setting Setting { get; private set; }

		public void RefreshSettings()
		{
			var authority = System.Environment.GetEnvironmentVariable(AuthorityVariable);
			Setting = new Setting
			{
				Authority = string.IsNullOrWhiteSpace(authority) ? DefaultAuthority : authority,
				Stage = Environment.Stage
			};
		}
	}
}
