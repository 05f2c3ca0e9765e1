using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using SimCentral.Server.Repository.Interfaces;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids.Component
{
    // The library's own Engineering.Utilities namespace hides Ixvoto.Utilities here.
    using Utilities = Ixvoto.Utilities;

    /// <summary>
    /// A single MEF-shared instance builds the databank catalogue once and rebuilds it only after
    /// Reset.
    /// </summary>
    [Export(typeof(ILibraryComponentBankRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LibraryComponentBankRepository : ILibraryComponentBankRepository
    {
        /// <summary>
        /// Keys compare case-insensitively; each component list is read from disk on its first
        /// Value access.
        /// </summary>
        public IReadOnlyDictionary<string, (IDatabankInfo DatabankInfo, Lazy<IReadOnlyList<ILibraryComponentInfo>> LibraryComponents)> Databanks => databanks;

        /// <summary>
        /// Incremented on every reload, on every Reset and whenever a lazy component list is read,
        /// so callers can detect any catalogue change.
        /// </summary>
        public int RevisionNumber { get; set; }

        [ImportingConstructor]
        public LibraryComponentBankRepository(IRepositoryEnvironment environment)
        {
            systemFilesfolderPath = environment.ThermoSystemLibsDirectory;
            userFilesfolderPath = environment.ThermoUserLibsDirectory;
            addonFolderPath = Path.Combine(environment.ModelTypesDirectory, "ThermoAddons");
            this.cmpFilesWithPath = new Dictionary<int, string>();
            this.addonCmpFilesWithPath = new Dictionary<int, string>();
            this.databanks = new Dictionary<string, (IDatabankInfo DatabankInfo, Lazy<IReadOnlyList<ILibraryComponentInfo>> LibraryComponents)>(StringComparer.InvariantCultureIgnoreCase);
            this.RevisionNumber = 0;
            this.reset = true;
            TestReload();
        }

        /// <summary>
        /// Does nothing unless Reset was called; the cmp file list must be built before the
        /// databanks, which are keyed by its indices.
        /// </summary>
        public void TestReload()
        {
            if (!reset)
            {
                return;
            }

            this.PopulateCmpFileList();
            this.AddDatabanks();
            this.AddUserAddedDatabanks();

            reset = false;

            RevisionNumber++;
        }

        public void Reset()
        {
            reset = true;
            RevisionNumber++;
        }

        /// <summary>
        /// Adds all the databanks from cmp files.
        /// </summary>
        private void AddDatabanks()
        {
            // Clearing here drops add-on databanks too, which AddUserAddedDatabanks adds again
            // afterwards.
            databanks.Clear();

            foreach (var cmpFileWithPath in cmpFilesWithPath)
            {
                Utilities.Utilities.FileManagement.GetFileNameWithRelativePathAndWithoutExtension(
                    userFilesfolderPath,
                    cmpFileWithPath.Value,
                    out var databank);

                // An empty relative name means the file lies outside the user folder, so only the
                // bare file name is used.
                if (String.IsNullOrEmpty(databank))
                {
                    // If there is no user or add-on location, simply add the file
                    databank = Path.GetFileNameWithoutExtension(cmpFileWithPath.Value);
                }

                AssertUtilities.IsNotNull(databank);

                // "Lib.Name" becomes "Lib:Name"; names without exactly one dot are skipped
                // silently.
                var databankWithExtension = ValidateCmpFileName(databank);
                if (databankWithExtension != null)
                {
                    AddDatabank(cmpFileWithPath.Key, databankWithExtension);
                }
            }
        }

        /// <summary>
        /// Adds all the databanks from the add-on folder.
        /// </summary>
        private void AddUserAddedDatabanks()
        {
            // Each add-on cmp needs an addon.cfg in its folder holding exactly one line that names
            // a file present in that folder; otherwise the entry is logged and skipped.
            if (addonCmpFilesWithPath != null)
            {
                foreach (var cmpFilePath in addonCmpFilesWithPath)
                {
                    var fluidTypeInfo = Directory.GetParent(cmpFilePath.Value);
                    var addonFilePath = Path.Combine(fluidTypeInfo.FullName, AddonCfgFileName);

                    if (File.Exists(addonFilePath))
                    {
                        var lines = File.ReadAllLines(addonFilePath);
                        if (lines.Length == 0 || lines.Length > 1)
                        {
                            LogUtilities.LogError("Found incorrect data in {0} file", Path.GetFileName(addonFilePath));
                        }
                        else if (File.Exists(Path.Combine(fluidTypeInfo.FullName, lines[0])))
                        {
                            // The databank key is the bare cmp name, and Add throws if it
                            // duplicates a name already present.
                            AddUserAddedDatabank(cmpFilePath.Key, Path.GetFileNameWithoutExtension(cmpFilePath.Value), Path.GetFileNameWithoutExtension(lines[0]));
                        }
                        else
                        {
                            LogUtilities.LogError("Unable to find XML file {0} related to add-on folder '{1}'", lines[0] , Path.GetFileName(fluidTypeInfo.FullName));
                        }
                    }
                    else
                    {
                        LogUtilities.LogError("Unable to find '{0}' file in the add-on folder", Path.GetFileName(addonFilePath));
                    }
                }
            }
        }

        /// <summary>
        /// Verifies a valid cmp file name.
        /// </summary>
        /// <param name="cmpFileName">File to be validated.</param>
        /// <returns>Properly formed databank name. NULL if invalid or not found.</returns>
        private static string ValidateCmpFileName(string cmpFileName)
        {
            // For example "A.B" gives "A:B", while "A.B.C" and "A." both give null.
            string[] components = cmpFileName.Split('.');
            if (components.Length != 2)
            {
                return null;
            }

            if (String.IsNullOrWhiteSpace(components[0]))
            {
                return null;
            }

            if (String.IsNullOrWhiteSpace(components[1]))
            {
                return null;
            }

            // A cmp file with a space between name and extension is not valid
            if (StringUtilities.Contains(components[1], ' '))
            {
                return null;
            }

            return String.Join(":", components);
        }

        /// <summary>
        /// <para>Adds the given databank to the system.</para>
        /// <para>Components are only loaded when they are required.</para>
        /// </summary>
        /// <param name="index">Index into cmpFilesWithPath</param>
        /// <param name="databank">Databank name</param>
        private void AddDatabank(int index, string databank)
        {
            // Add throws on a duplicate name under the case-insensitive comparer.
            databanks.Add(
                databank,
                (new DatabankInfo(), new Lazy<IReadOnlyList<ILibraryComponentInfo>>(() => ReadLibComponents(index, databank))));
        }

        /// <summary>
        /// Only add the user databanks to the system.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="databank"></param>
        /// <param name="fluidTypeChoice"></param>
        private void AddUserAddedDatabank(int index, string databank, string fluidTypeChoice)
        {
            var metadata = new Dictionary<string, string> { { AddonNameMetadataKey, fluidTypeChoice } };

            DatabankInfo databankInfo = new DatabankInfo(metadata);

            databanks.Add(databank, (databankInfo, new Lazy<IReadOnlyList<ILibraryComponentInfo>>(() => ReadUserComponents(index, databank))));
        }

        /// <summary>
        /// Finds all the .cmp files in the working directory.
        /// </summary>
        private void PopulateCmpFileList()
        {
            /* 
             * The goal here is to combine library cmp files and user cmp files.
             * We assume there won't be many user files. We search all the files in
             * the library directory, filter out any matches in the user list, then concatenate those with the user 
             * files.
             *
             * So you get all user cmp files and all non-overlapping default cmp files.
             */

            this.cmpFilesWithPath.Clear();
            // The system SIMSCI bank is always index 0, even when the file does not exist.
            this.cmpFilesWithPath.Add(0, Path.Combine(systemFilesfolderPath, "System.SIMSCI.cmp"));

            var userFiles = GetCmpFileList(userFilesfolderPath, false).OrderBy(b => b);

            int key = 1;
            // Other system files come next in sorted order, skipping any whose file name also
            // exists in the user folder, and user files follow, so a user file overrides a system
            // file of the same name.
            foreach (string cmpFilePath in GetCmpFileList(systemFilesfolderPath, true).Where(b => !b.EndsWith("System.SIMSCI.cmp", StringComparison.Ordinal) && !IsUserFile(b)).OrderBy(b => b).Concat(userFiles))
            {
                cmpFilesWithPath[key++] = cmpFilePath;
            }

            // Populate cmp files in 'add-on' folder: 'thermo' folder will have 'add-on' folder (contains 'cfg' file and XML file), which will contain all cmp files.
            if (this.addonFolderPath != null && Directory.Exists(this.addonFolderPath))
            {
                // Add-on indices restart at 0 in their own map and overlap the system indices.
                key = 0;
                this.addonCmpFilesWithPath.Clear();
                foreach (string filePath in Directory.EnumerateFiles(this.addonFolderPath, CmpFileSearchPattern, SearchOption.AllDirectories))
                {
                    this.addonCmpFilesWithPath[key++] = filePath;
                }
            }

            // userFiles is a deferred query, so each call enumerates the user folder again.
            bool IsUserFile(string systemCmpFilePath)
            {
                var fileName = Path.DirectorySeparatorChar + Path.GetFileName(systemCmpFilePath);
                return userFiles.Any(b => b.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Gets a list of all CMP files in path.
        /// </summary>
        /// <param name="path">directory path</param>
        /// <param name="isSystemFilesfolderPath">Is this the system folder</param>
        /// <returns></returns>
        private static IEnumerable<string> GetCmpFileList(string path, bool isSystemFilesfolderPath)
        {
            if (Directory.Exists(path))
            {
                // The system folder is searched at its top level only, and user folders
                // recursively.
                var files = isSystemFilesfolderPath ? Directory.GetFiles(path, CmpFileSearchPattern) : Directory.GetFiles(path, CmpFileSearchPattern, SearchOption.AllDirectories);

                foreach (string filePath in files)
                {
                    // The pattern "*.cmp" can also match longer extensions, so the exact ".cmp"
                    // suffix is checked again.
                    if (filePath.EndsWith(CmpFileExtension, StringComparison.Ordinal))
                    {
                        yield return filePath;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the system cmp file.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="databankName">The file path</param>
        /// <returns>A library</returns>
        private IReadOnlyList<ILibraryComponentInfo> ReadLibComponents(int index, string databankName)
        {
            // Turns the ":" key back into a dotted file name for lookup.
            var transformedName = databankName.Replace(":", ".");

            var componentList = new List<ILibraryComponentInfo>();

            string libPath = GetLibPath(transformedName);
            AssertUtilities.IsNotNull(libPath);

            // GetLibPath returns an empty string when nothing matches, which makes the
            // StreamReader constructor throw.
            using (var sr = new StreamReader(libPath))
            {
                // The first line must be exactly "1", or reading throws; the second line is
                // skipped as a header.
                var version = sr.ReadLine();
                if (version != Unused)
                {
                    throw new Exception("Unrecognized cmp file format");
                }

                sr.ReadLine();

                ParseData(index, sr, databankName, componentList);
            }

            // Reading runs inside the Lazy factory, so the revision changes when the list is first
            // read.
            RevisionNumber++;

            return componentList;
        }

        /// <summary>
        /// Reads the add-on cmp file.
        /// </summary>
        /// <param name="databankName">The file path.</param>
        /// <param name="index">The index.</param>
        /// <returns>A library</returns>
        private IReadOnlyList<ILibraryComponentInfo> ReadUserComponents(int index, string databankName)
        {
            var componentList = new List<ILibraryComponentInfo>();

            string userPath = GetUserLibPath(databankName);
            AssertUtilities.IsNotNull(userPath);

            using (var sr = new StreamReader(userPath))
            {
                var version = sr.ReadLine();
                if (version != Unused)
                {
                    throw new Exception("Unrecognized cmp file format");
                }

                sr.ReadLine();

                ParseData(index, sr, databankName, componentList);
            }

            RevisionNumber++;

            return componentList;
        }

        /// <summary>
        /// Returns the first add-on cmp whose bare name matches case-insensitively, or null if none
        /// matches.
        /// </summary>
        private string GetUserLibPath(string databankName)
        {
            //Location of newly added files if applicable
            var fluidsDirectory = addonCmpFilesWithPath.Values.FirstOrDefault(c => Path.GetFileNameWithoutExtension(c).Equals(databankName, StringComparison.OrdinalIgnoreCase));
            return fluidsDirectory;
        }

        /// <summary>
        /// Gets the path to the .cmp file. 
        /// </summary>
        /// <param name="cmpFileNameWithoutExtension">Databank file name without extesnsion</param>
        /// <returns>Path to the .cmp file. "" if not found.</returns>
        private string GetLibPath(string cmpFileNameWithoutExtension)
        {
            string retVals = String.Empty;

            foreach (string cmpFileWithPath in cmpFilesWithPath.Values)
            {
                Utilities.Utilities.FileManagement.GetFileNameWithRelativePathAndWithoutExtension(
                    userFilesfolderPath,
                    cmpFileWithPath,
                    out var cmpFileName);

                if (String.IsNullOrEmpty(cmpFileName))
                {
                    // If there is no user or add-on location, simply use the file name
                    cmpFileName = Path.GetFileNameWithoutExtension(cmpFileWithPath);
                }

                if (cmpFileNameWithoutExtension.Equals(cmpFileName, StringComparison.OrdinalIgnoreCase))
                {
                    return cmpFileWithPath;
                }
            }

            return retVals;
        }

        /// <summary>
        /// Parses the data.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="reader">A stream reader.</param>
        /// <param name="databankName">The file path with name and extension</param>
        /// <param name="componentList">The component list.</param>
        internal static void ParseData(int index, TextReader reader, string databankName, ICollection<ILibraryComponentInfo> componentList)
        {
            string strLine;

            var separator = new[] { '\t' };
            ILibraryComponentInfo lastComponent = null;

            // Tab-separated. A line with a first column starts a component, and it is kept only if
            // column 1 is a phase code; lines with a blank first column add alternate names to the
            // last kept component.
            while ((strLine = reader.ReadLine()) != null)
            {
                var tokens = strLine.Split(separator);

                if (!String.IsNullOrWhiteSpace(tokens[0]))
                {
                    // A line with data in its first column but no tab makes tokens[1] throw
                    // IndexOutOfRange.
                    lastComponent = IsPhase(tokens[1]) ? AddLibraryComponentInfo(index, databankName, tokens, componentList) : null;
                }
                else if (lastComponent != null)
                {
                    AddAlternateLibrary(tokens, componentList, lastComponent);
                }
            }
        }

        private static bool IsPhase(string token)
        {
            if (token == "VLS" || token == "VL" || token == "LS" || token == "S")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// <para>This function adds a LibraryComponentInfo to the list of LibraryComponentInfo</para>
        /// <para>Library Components are in the order Icon, Alias, Name, PhaseAssociation, DataSource, BetaPhasePerturbationRadius, CriticalVolumeCorrection, IsHypothetical,  IsSolid</para>
        /// </summary>
        /// <param name="index"></param>
        /// <param name="databankName"></param>
        /// <param name="tokens">Values of each token.</param>
        /// <param name="componentList">The component list.</param>
        /// <returns>Library component info</returns>
        private static LibraryComponentInfo AddLibraryComponentInfo(int index, string databankName, IReadOnlyList<string> tokens, ICollection<ILibraryComponentInfo> componentList)
        {            
            // Columns 5 and 6 are optional doubles parsed in invariant culture, and lines with
            // fewer than 7 columns throw.
            double? betaPhasePerturbationRadius = !String.IsNullOrWhiteSpace(tokens[5]) ? Convert.ToDouble(tokens[5], CultureInfo.InvariantCulture) : null;
            double? criticalVolumeCorrection = !String.IsNullOrWhiteSpace(tokens[6]) ? Convert.ToDouble(tokens[6], CultureInfo.InvariantCulture) : null;
            var isHypothetical = false;
            var isSolid = false;
            int? saltId = null;

            //Hypothetical and Solid data are held within column "index 7" or "index 8" or both.
            if (tokens.Count == 8)
            {
                if (!String.IsNullOrWhiteSpace(tokens[7]))
                {
                    isHypothetical = tokens[7].Equals("hsol", StringComparison.Ordinal);
                    isSolid = tokens[7].Equals("Solid", StringComparison.Ordinal);

                    if (!isHypothetical && !isSolid)
                    {
                        // Any other non-integer text throws FormatException.
                        saltId = Convert.ToInt32(tokens[7], CultureInfo.InvariantCulture);
                    }
                }
            }
            else if (tokens.Count >= 9)
            {
                if (!String.IsNullOrWhiteSpace(tokens[7]))
                {
                    isHypothetical = tokens[7].Equals("hsol", StringComparison.Ordinal);

                    if (!isHypothetical)
                    {
                        saltId = Convert.ToInt32(tokens[7], CultureInfo.InvariantCulture);
                    }
                }

                // Check if the token at index 8 has a value
                if (!String.IsNullOrWhiteSpace(tokens[8]))
                {
                    isSolid = tokens[8].Equals("Solid", StringComparison.Ordinal);

                    if (!isSolid)
                    {
                        saltId = Convert.ToInt32(tokens[8], CultureInfo.InvariantCulture);
                    }
                }
            }

            var component = new LibraryComponentInfo(
                index,
                databankName,
                tokens[0],
                tokens[2],
                tokens[3],
                tokens[4],
                betaPhasePerturbationRadius,
                criticalVolumeCorrection,
                isHypothetical,
                saltId,
                isSolid);

            componentList.Add(component);

            return component;
        }

        /// <summary>
        /// Each non-blank token on a continuation line becomes its own entry derived from the last
        /// component.
        /// </summary>
        private static void AddAlternateLibrary(IEnumerable<string> tokens, ICollection<ILibraryComponentInfo> componentList, ILibraryComponentInfo lastComponent)
        {
            foreach (var token in tokens.Where(item => !String.IsNullOrWhiteSpace(item)))
            {
                componentList.Add(new LibraryComponentInfo(lastComponent, token));
            }
        }

        private const string AddonNameMetadataKey = "Add-onName";
        private const string AddonCfgFileName = "addon.cfg";
        private const string CmpFileSearchPattern = "*.cmp";
        private const string CmpFileExtension = ".cmp";
        private const string Unused = "1";
        private readonly string systemFilesfolderPath;
        private readonly string userFilesfolderPath;
        private readonly Dictionary<int, string> cmpFilesWithPath;
        private readonly Dictionary<int, string> addonCmpFilesWithPath;
        private readonly string addonFolderPath;
        private readonly Dictionary<string, (IDatabankInfo DatabankInfo, Lazy<IReadOnlyList<ILibraryComponentInfo>> LibraryComponents)> databanks;
        private bool reset;
    }
}
