/*
 * Loads and saves a sequence's settings JSON file, found by joining the sequence directory from
 * RtsSettingsService with the settings file name from the internal settings. Reads return a tuple
 * of settings and error text instead of throwing for a missing or unparsable file. In those cases
 * the settings are a blank object whose timestamps dictionary already exists. Parsing and writing
 * both go through System.Text.Json with BoolToStringConverter, so string properties also accept
 * JSON booleans.
 */
using System;
using System.Composition;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using SimCentral.Rts.Shared;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Shared.FileSystem;
using SimCentral.Shared.ProcessSupport;

namespace SimCentral.Rts.Shared.Settings
{
    /// <summary>
    /// [Shared] makes the composition container hand the same instance to every import of
    /// ISequenceSettingsService.
    /// </summary>
    [Export(typeof(ISequenceSettingsService))]
    [Shared]
    public class SequenceSettingsService : ISequenceSettingsService
    {
        private readonly FileService fileService;
        private readonly LoggerUtilities loggerUtilities;
        private readonly InternalSettingsService internalSettingsService;
        private readonly RtsSettingsService rtsSettingsService;

#pragma warning disable CA1065
        private Serilog.ILogger Log => loggerUtilities.LoggerSession.Log;
#pragma warning restore CA1065

        private InternalSettings InternalSettings => internalSettingsService.InternalSettings;

        [ImportingConstructor]
        public SequenceSettingsService(
            FileService fileService,
            LoggerUtilities loggerUtilities,
            InternalSettingsService internalSettingsService,
            RtsSettingsService rtsSettingsService)
        { 
            this.fileService = fileService;
            this.loggerUtilities = loggerUtilities;
            this.internalSettingsService = internalSettingsService;
            this.rtsSettingsService = rtsSettingsService;
        }

        public (SequenceSettings, string) TryGetSequenceSettings(string sequenceFullName)
        {
            try
            {
                // Path.Combine throws ArgumentNullException for a null part, which becomes an
                // error tuple below; any other exception propagates.
                var sequenceSettingsPath = Path.Combine(rtsSettingsService.GetSequenceFullDirPath(sequenceFullName), InternalSettings.sequence_settings_name);

                return TryGetSequenceSettingsByPath(sequenceSettingsPath);
            }
            catch (ArgumentNullException argumentNullException)
            {
                Log.Error("{Msg}", argumentNullException.Message);
                return (new SequenceSettings { timestamps = new CaseInsensitiveDictionary<CaseInsensitiveDictionary<string>>() }, argumentNullException.Message);
            }
        }

        public (SequenceSettings, string) TryGetSequenceSettingsByPath(string settingsFilePath)
        {
            if (File.Exists(settingsFilePath))
            {
                var (settings, errors) = ReadJson(settingsFilePath);
                if (errors == null)
                {
                    // Only settings that were read successfully remember their source path.
                    settings.SequenceSettingsFilepath = settingsFilePath;
                }
                else
                {
                    Log.Information("Could not load '{SettingsFilePath}' {Error}",  settingsFilePath, errors);
                }

                // On error the caller gets blank settings plus the message, never null settings.
                return (settings, errors);
            }
            else
            {
                var errorMessage = string.Format(CultureInfo.InvariantCulture, "Sequence Settings File does not exist {0}. ", settingsFilePath);
                Log.Error("{Msg}", errorMessage);
                return (new SequenceSettings { timestamps = new CaseInsensitiveDictionary<CaseInsensitiveDictionary<string>>() }, errorMessage);
            }
        }

        private (SequenceSettings, string) ReadJson(string path)
        {
            Exception exception = null;

            // Up to three back-to-back attempts, repeated only on JsonException; an IOException or
            // any other failure leaves the method at once.
            for (var i = 0; i < 3; i++)
            {
                try
                {
                    var read1 = new JsonSerializerOptions();
                    read1.Converters.Add(new BoolToStringConverter());


                    // If the file disappears after the caller's existence check, blank settings
                    // are returned as a success.
                    var settings = File.Exists(path) ? JsonSerializer.Deserialize<SequenceSettings>(fileService.ReadAllTextShared(path), read1) : new SequenceSettings { timestamps = new CaseInsensitiveDictionary<CaseInsensitiveDictionary<string>>() };
                    return (settings, null);
                }
                catch (System.Text.Json.JsonException exc)
                {
                    exception = exc;
                }
            }
            // exception is set here, since the loop only ends this way after three caught
            // JsonExceptions.
            var message = string.Format(CultureInfo.InvariantCulture, "Error reading file {0}.  Error: '{1}' in file '{2}'", Path.GetFileName(path), exception.Message ?? string.Empty, path);
            Log.Error("{Msg}", message);
            return (new SequenceSettings { timestamps = new CaseInsensitiveDictionary<CaseInsensitiveDictionary<string>>() }, message);
        }

        public void WriteJson(string path, SequenceSettings settings)
        {
            var writeOptions = new JsonSerializerOptions();
            writeOptions.WriteIndented = true;
            // The same converter is used on write, so a value that was read from a JSON true is
            // written back as the string "True".
            writeOptions.Converters.Add(new BoolToStringConverter());

            fileService.WriteAllText(path, JsonSerializer.Serialize(settings, writeOptions), FileShare.Read);
        }

        public void ApplySequenceSettings(string sequenceFullName, SequenceSettings settings)
        {
            // Built the same way as in TryGetSequenceSettings, so the next read of this sequence
            // sees this data; nothing here catches exceptions.
            var sequenceSettingsPath = Path.Combine(rtsSettingsService.GetSequenceFullDirPath(sequenceFullName), InternalSettings.sequence_settings_name);

            WriteJson(sequenceSettingsPath, settings);
        }

        public string GetSequencesFullPath()
        {
            return rtsSettingsService.GetSequencesFullPath();
        }

        public string ResolvedRtsSettingsPath { get; set; }
    }
    /// <summary>
    /// Lets a string-typed property accept a JSON boolean as well as a string.
    /// </summary>
    public class BoolToStringConverter : JsonConverter<string>
    {
        public override string Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            try
            {
                // GetString returns null for a JSON null and throws InvalidOperationException for
                // other non-string tokens.
                return reader.GetString();
            }
            catch (InvalidOperationException)
            {
                // bool.ToString gives "True" or "False"; a token that is neither string, null nor
                // boolean makes GetBoolean throw as well.
                return reader.GetBoolean().ToString();

            }

        }

        public override void Write(
            Utf8JsonWriter writer,
            string value,
            JsonSerializerOptions options)
        {

            // Always writes a JSON string, so a value that came in as a boolean goes back out
            // quoted.
            writer.WriteStringValue(value);
        }
    }
}
