/*
 * Gives the current Setting and a way to reload it.
 */
namespace Melnovo.Connect.Sdk.Authentication.Legacy.Settings
{
	public interface ISettingsHandler
	{
		Setting Setting { get; }
		void RefreshSettings();
	}
}
