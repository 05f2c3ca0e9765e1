namespace SimCentral.Rts.Shared.Settings
{
    public interface ISequenceSettingsService
    {
        (SequenceSettings, string) TryGetSequenceSettings(string sequenceFullName);

        (SequenceSettings, string) TryGetSequenceSettingsByPath(string settingsFilePath);

        void WriteJson(string path, SequenceSettings settings);

        void ApplySequenceSettings(string sequenceFullName, SequenceSettings settings);

        string GetSequencesFullPath();

        string ResolvedRtsSettingsPath { get; set; }
    }
}
