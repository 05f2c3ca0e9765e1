using System;
using System.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

using SimCentral.Rts.Shared.PathDiscovery;
using SimCentral.Shared.Directory;
using SimCentral.Shared.FileSystem;

namespace SimCentral.Rts.Shared.Settings
{
    [Export]
    [Shared]
    public class RtsSettingsService
    {
        public const string RtsSettingsDefault = "RtsSettings.json";

        private readonly LocationService locationService;
        private readonly AncestorDirectoryEntryLocator ancestorDirectoryEntryLocator;
        private readonly FileService fileService;
        private readonly InternalSettingsService internalSettingsService;

        public bool RtsSettingsReloadDisabled { get; set; }
        public DateTimeOffset LastsettingsReload { get; set; }

        public RtsSettings RtsSettings { get; set; }
        [ImportingConstructor]
        public RtsSettingsService(LocationService locationService, 
            AncestorDirectoryEntryLocator ancestorDirectoryEntryLocator,
            FileService fileService, InternalSettingsService internalSettingsService)
        {
            this.locationService = locationService;
            this.ancestorDirectoryEntryLocator = ancestorDirectoryEntryLocator;
            this.fileService = fileService;
            this.internalSettingsService = internalSettingsService;

            LastsettingsReload = DateTimeOffset.MinValue;
        }

        /// <summary>
        /// Creates a new rtsSettings, and reads the settings from file if filename is specified.
        /// </summary>
        /// <returns>if successful, error message is null; if failed, error message gets populated.</returns>
        public (RtsSettings, string) Read(string filename)
        {
            var path = GetFilePath(filename);
            var (rtsSettings, error) = ReadJson(path);
            this.RtsSettings = rtsSettings;
            return (this.RtsSettings, error);
        }

        public (RtsSettings, string) ReadJson(string path)
        {
            try
            {
                if (File.Exists(path) == false)
                {
                    var notFoundMessage =
                       string.Format(CultureInfo.InvariantCulture, "RtsSettings file not found '{0}'. ", path);
                    return (new RtsSettings(), notFoundMessage);
                }

                var jsonFileContents = fileService.ReadAllTextShared(path);

                RtsSettings rtsSettings = JsonSerializer.Deserialize<RtsSettings>(jsonFileContents);
                if (rtsSettings != null)
                {
                    rtsSettings.RtsSettingsPath = path;
                }

                return (rtsSettings, null);
            }
            catch (JsonException ex)
            {
                var errmsg = string.Format(
                    CultureInfo.InvariantCulture,
                    "Error reading file {0}.  Error: '{1}' in file '{2}'",
                    Path.GetFileName(path),
                    ex.Message,
                    path);

                return (new RtsSettings(), errmsg);
            }
        }


        public void Write(RtsSettings rtsSettings, string filename)
        {
            var serializeOptions = new JsonSerializerOptions { WriteIndented = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
            var fileContents = JsonSerializer.Serialize(rtsSettings, serializeOptions);
            File.WriteAllText(GetFilePath(filename), fileContents);

            this.RtsSettings = rtsSettings;
        }

        /// <summary>
        /// Depends on RtsSettingsPath having been set by a successful ReadJson. Default settings
        /// from a failed read leave it unset, and every folder lookup below builds on this
        /// directory.
        /// </summary>
        public string GetResolvedSettingsDirectory()
        {
            // RtsSettingsPath will be populated as part of Read.
            // We leverage this function as we know it works correctly. Though not super clean/efficient, it helps us with VM/machined-based environment variables, etc.,
            return Path.GetDirectoryName(this.RtsSettings.RtsSettingsPath);
        }


        public string GetLogsFolder()
        {
            // The configured folder may be relative to the settings directory, and GetFullPath
            // collapses the ".." parts. Example: settings in C:\Rts\Settings with "..\Logs" gives
            // C:\Rts\Logs.
            var path = Path.GetFullPath(Path.Combine(GetResolvedSettingsDirectory(), internalSettingsService.InternalSettings.logs_folderpath));

            // Creating the folder is a no-op when it already exists, so callers always get a
            // folder that is there.
            Directory.CreateDirectory(path);
            return path;
        }


        public string GetSequencesFullPath()
        {
            return Path.GetFullPath(Path.Combine(GetResolvedSettingsDirectory(), internalSettingsService.InternalSettings.sequences_folderpath));
        }

        public string GetSequencesLibFullPath()
        {
            return Path.GetFullPath(Path.Combine(GetResolvedSettingsDirectory(), internalSettingsService.InternalSettings.sequenceslib_folderpath));
        }

        public (string, string) SplitSequenceFullName(string fullSequenceName)
        {
            // Splits at the last backslash only. Example: "A\B\Seq1" gives ("A\B", "Seq1"), and a
            // name with no backslash gives ("", name).
            var index = fullSequenceName.LastIndexOf('\\');
            if (index > -1)
            {
                var parentFolderName = fullSequenceName.Substring(0, index);
                var sequenceRelativeDir = fullSequenceName.Substring(index + 1, fullSequenceName.Length - index - 1); // The latter half.
                return (parentFolderName, sequenceRelativeDir);
            }

            return (string.Empty, fullSequenceName);
        }

        public (string, string) GetSequenceParentFolderFullPath(string fullSequenceName)
        {
            var (parentFolderName, sequenceName) = SplitSequenceFullName(fullSequenceName);
            return (Path.Combine(GetSequencesFullPath(), parentFolderName), sequenceName);
        }

        public string EncodeSequenceFullName(string fullSequenceName)
        {
            //NOTE: Must not include any invalid-directory-name characters
            return fullSequenceName.Replace('\\', '$');
        }

        public string GetSequenceFullDirPath(string fullSequenceName)
        {
            var (parentFolderFullPath, sequenceName) = GetSequenceParentFolderFullPath(fullSequenceName);
            // There is a chance that the optimized version of the sequence is supported.

            var optSequenceDirPath = Path.Combine(parentFolderFullPath, internalSettingsService.InternalSettings.sequence_optprefix + sequenceName);

            if (Directory.Exists(optSequenceDirPath) == false)
            {
                return Path.Combine(parentFolderFullPath, sequenceName);
            }

            return optSequenceDirPath;
        }

        public string GetSequenceFullNameFromDirPath(string sequenceDirPath)
        {
            var sequenceRelativeDir = sequenceDirPath;

            // The +1 skips the separator after the sequences root. This assumes sequenceDirPath
            // really starts with that root; a shorter path makes Substring throw.
            var portionToTrim = GetSequencesFullPath().Length + 1;
            var removedPrefixRelative = sequenceRelativeDir.Substring(portionToTrim, sequenceRelativeDir.Length - portionToTrim);


            // Example: with root C:\Seq and prefix "opt_", C:\Seq\A\opt_Seq1 gives "A\Seq1".
            return RemoveSequencePrefix(removedPrefixRelative); // The latter half.;
        }

        public string GetSequenceFullNameFromDirPathWithPrefix(string sequenceDirPath)
        {
            var sequenceRelativeDir = sequenceDirPath;

            var portionToTrim = GetSequencesFullPath().Length + 1;
            var removedPrefixRelative = sequenceRelativeDir.Substring(portionToTrim, sequenceRelativeDir.Length - portionToTrim);
            return removedPrefixRelative;
        }

        // "5. If sequence library path is Sequences, area will be the relative path under Sequences folder, or Environment.ExpandEnvironmentVariables("%UserProfile%\\SimCentral\\Sequences"
        public string GetAreaFromDirPath(string areaDirPath)
        {
            // Sequences\\MAX

            var sequenceLibraryFullPath = GetSequencesFullPath();

            // The root itself, or anything shorter, maps to the empty area. No check is made that
            // the path is actually under the root.
            if (areaDirPath.Length <= sequenceLibraryFullPath.Length)
            {
                return string.Empty;
            }

            var areaPath = areaDirPath.Substring(sequenceLibraryFullPath.Length + 1, areaDirPath.Length - (sequenceLibraryFullPath.Length + 1));

            return areaPath;
        }

        public string GetDirPathFromArea(string area)
        {
            // It is coded as absolute.  Prefix with config path.
            var sequenceLibraryFullPath = GetSequencesFullPath();

            var dirPath = Path.Combine(sequenceLibraryFullPath, area);

            return dirPath;
        }
        public string RemoveSequencePrefix(string sequenceRelativeDir)
        {
            var (parentFolderName, sequenceName) = SplitSequenceFullName(sequenceRelativeDir);
            // The prefix is matched case-insensitively and stripped only from the last segment.
            // Names without the prefix are returned exactly as given, without being recombined.
            if (sequenceName.StartsWith(internalSettingsService.InternalSettings.sequence_optprefix, StringComparison.InvariantCultureIgnoreCase) == false)
            {
                return sequenceRelativeDir;
            }

            // Path.Combine with an empty parent returns just the sequence name.
            return Path.Combine(parentFolderName, sequenceName.Substring(
                internalSettingsService.InternalSettings.sequence_optprefix.Length,
                sequenceName.Length - internalSettingsService.InternalSettings.sequence_optprefix.Length));
        }

        public string GetSequenceRunStateFolder()
        {
            var path = Path.GetFullPath(Path.Combine(GetResolvedSettingsDirectory(), internalSettingsService.InternalSettings.sequencestate_folderpath));
            Directory.CreateDirectory(path);
            return path;
        }

        public RtsSettings.rts_server_type GetRtsServer(string resolvedServerName)
        {
            // Lookup uses the dictionary's own key comparer, and an unknown name throws instead of
            // returning null.
            if (RtsSettings.rts_servers.TryGetValue(resolvedServerName, out var rtsServerSettings))
            {
                return rtsServerSettings;
            }
            throw new InvalidOperationException("Invalid RtsServer hostname: " + resolvedServerName);
        }
        public RtsSettings.script_host_type GetScriptHost(string resolvedScriptHostName)
        {
            if (RtsSettings.script_hosts.TryGetValue(resolvedScriptHostName, out var scriptHostSettings))
            {
                return scriptHostSettings;
            }
            throw new InvalidOperationException("Invalid ScriptHost hostname: " + resolvedScriptHostName);

        }

        /// <summary>
        /// Resolve the filePath to either:
        /// 1) An absolute path to a file within the RtsSettings.json directory
        /// 2) An absolute path relative to the current directory.
        /// 3) String.Empty.
        /// </summary>
        public string ResolvePathRelativeSettings(string filePath)
        {
            return ResolvePath(filePath, GetResolvedSettingsDirectory());
        }

        public static string ResolvePathRelativeBin(string filePath)
        {
            return ResolvePath(filePath, GetBinDirectory());
        }

        private static string binDirectory = null;

        /// <summary>
        /// This gets the directory of the assembly this class is declared in. 
        /// </summary>
        public static string GetBinDirectory()
        {
            // Cached in a static field with no lock. A race only computes the same value twice.
            return binDirectory ?? (binDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty);
        }

        public string ConstructCompletedFilepath(string sequenceDirPath)
        {
            return Path.Combine(sequenceDirPath, internalSettingsService.InternalSettings.completed_csv);
        }

        public string ConstructFailedFilepath(string sequenceDirPath)
        {
            return Path.Combine(sequenceDirPath, internalSettingsService.InternalSettings.failed_csv);
        }

        // --------------- Private ---------------
        // Examples:
        // sequenceFilepath: "TestAllPower_WarmReset_239.imp"
        // sequenceFilepath: "MIL1_TMPerfCritical_23_7_mhp_2014_05_05.mil"
        private static string ResolvePath(string filePath, string defaultFolder)
        {
            // The settings or bin folder is tried first and the name as given second. If filePath
            // is already absolute, Combine returns it unchanged.
            var tempFilepath = Path.Combine(defaultFolder, filePath);
            if (File.Exists(tempFilepath))
            {
                return Path.GetFullPath(tempFilepath);
            }

            if (File.Exists(filePath))
            {
                return Path.GetFullPath(filePath);
            }

            // This file path *probably* does not exist, but we're allowing the caller to then decide.
            return string.Empty;
        }

        private string GetFilePath(string filename)
        {
            // Same rule as in InternalSettingsService: an empty name falls back to the ancestor
            // search for RtsSettings.json, and any other name is used as given.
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
            return this.ancestorDirectoryEntryLocator.FindInAncestor(this.locationService.GetSettingsDirectory(), RtsSettingsDefault, File.Exists);
        }

        /// <summary>
        /// A missing file or a JSON error leaves the current settings and the reload time
        /// unchanged. If the path is null, File.Exists is false and that is reported as an error
        /// too.
        /// </summary>
        public void ReloadRtsSettings()
        {
            // Reuses the path recorded by the last successful read, so Read must have loaded a
            // real file first.
            var (rtsSettings, error) = ReadJson(RtsSettings.RtsSettingsPath);
            if (error != null)
            {
                return;
            }
            this.RtsSettings = rtsSettings;
            // The time is recorded in UTC, and it keeps its MinValue starting value until the
            // first successful reload.
            LastsettingsReload = DateTimeOffset.UtcNow;
        }

        public int GetZipFileMaxSize()
        {
            return internalSettingsService.InternalSettings.max_zipfile_size_megabyte;
        }
    }
}
