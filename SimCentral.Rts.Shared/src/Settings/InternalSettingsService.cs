using System;
using System.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

using SimCentral.Rts.Shared.PathDiscovery;
using SimCentral.Shared.Directory;
using SimCentral.Shared.FileSystem;

namespace SimCentral.Rts.Shared.Settings
{
    [Export]
    [Shared]
    public class InternalSettingsService 
    {
        public const string InternalSettingsDefault = "InternalSettings.json";

        private readonly LocationService locationService;
        private readonly AncestorDirectoryEntryLocator ancestorDirectoryEntryLocator;
        private readonly FileService fileService;

        public InternalSettings InternalSettings { get; internal set; }
		
	    [ImportingConstructor]
        public InternalSettingsService(LocationService locationService, AncestorDirectoryEntryLocator ancestorDirectoryEntryLocator, FileService fileService)
        {
            this.locationService = locationService;
            this.ancestorDirectoryEntryLocator = ancestorDirectoryEntryLocator;
            this.fileService = fileService;
        }

        /// <summary>
        /// Creates a new InternalSettings, and reads the settings from file if filename is specified.
        /// </summary>
        /// <returns>if successful, error message is null; if failed, error message gets populated.</returns>
        public (InternalSettings, string) Read(string filename)
        {
            var filePath = GetFilePath(filename);
            var (internalSettings, error) = ReadJson(filePath);
            // The stored settings are replaced even when reading failed, so after an error they
            // hold the empty defaults.
            this.InternalSettings = internalSettings;
            return (this.InternalSettings, error);
        }
        private (InternalSettings, string) ReadJson(string path)
        {
            try
            {
                // A missing file is not an exception: the caller gets empty default settings
                // together with a message, so Read never throws for a missing file.
                if (File.Exists(path) == false)
                {
                    var notFoundMessage =
                        string.Format(CultureInfo.InvariantCulture, "InternalSettings file not found '{0}'. ", path);
                    return (new InternalSettings(), notFoundMessage);
                }

                var jsonFileContents = fileService.ReadAllTextShared(path);

                // Deserialize returns null for a file holding the JSON literal null, and in that
                // case a null settings object is returned with no error message.
                InternalSettings internalSettings = JsonSerializer.Deserialize<InternalSettings>(jsonFileContents);
                if (internalSettings != null)
                {
                    // The path is recorded after loading so that later lookups can find the file
                    // again.
                    internalSettings.InternalSettingsPath = path;
                }

                return (internalSettings, null);
            }
            catch (JsonException ex)
            {
                var errmsg = string.Format(
                    CultureInfo.InvariantCulture,
                    "Error reading file {0}.  Error: '{1}' in file '{2}'",
                    Path.GetFileName(path),
                    ex.Message,
                    path);

                return (new InternalSettings(), errmsg);
            }
        }
        
        public void Write(InternalSettings internalSettings, string filename)
        {
            // Null properties are left out of the file, so they read back as the type's defaults
            // rather than as explicit nulls.
            var serializeOptions = new JsonSerializerOptions { WriteIndented = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var fileContents = JsonSerializer.Serialize(internalSettings, serializeOptions);
            // The path is resolved again on every write, so an empty name writes to whatever
            // ancestor file the search finds at that moment.
            File.WriteAllText(GetFilePath(filename), fileContents);     
        }


        private string GetFilePath(string filename)
        {
            // Any non-empty name is returned as a full path without checking that it exists, so
            // the existence test only matters for an empty or null name. A missing explicit file
            // is later reported by ReadJson rather than searched for in ancestor folders.
            if (string.IsNullOrEmpty(filename) == false
                || File.Exists(filename))
            {
                // we already have either a valid filename (or if invalid, in which case we just let the upper level code throw the exception)
                // doing it this way to get around the issue with Path.GetDirectoryName throwing:
                //    SimCentral.Init.WPF.ViewModels.ApplicationSettingsViewModel.Save:
                //    <Process Error>System.ArgumentException: Illegal characters in path. ---> System.ArgumentException: Illegal characters in path.
                //       at System.IO.Path.CheckInvalidPathChars(String path)
                return Path.GetFullPath(filename);
            }

            // If either (1) the file is not specified, attempt to find the file in an ancestor Settings directory.
            // (2) we tried (1) but file wasn't there, AND:
            //     b) the file specified by the caller does not exist, attempt to find it in an ancestor Settings directory.
            return this.ancestorDirectoryEntryLocator.FindInAncestor(this.locationService.GetSettingsDirectory(), InternalSettingsDefault, File.Exists);
        }

        /// <summary>
        /// Returns the name if it is not null or empty, otherwise returns "default".
        /// </summary>
        public static string GetNameOrDefault(string name)
        {
            // Example: null or "" gives "default", and "lab" gives "lab".
            return string.IsNullOrEmpty(name) ? "default" : name;
        }
    }
}
