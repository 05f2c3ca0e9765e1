/*
 * Authority URL and stage that the settings handler reads from the environment.
 */
namespace Melnovo.Connect.Sdk.Authentication.Legacy.Settings
{
	public class Setting
	{
		public string Authority { get; set; }
		public string Stage { get; set; }
	}
}
