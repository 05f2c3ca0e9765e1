/*
 * Looks up SequenceSettings by sequence full name or by settings file path; each lookup returns
 * the settings paired with a string.
 */
namespace SimCentral.Rts.Shared.Settings
{
    public interface ISequenceSettingsService
    {
        (SequenceSettings, string) TryGetSequenceSettings(string sequenceFullName);

        (SequenceSettings, string) TryGetSequenceSettingsByPath(string settingsFilePath);
    }
}
