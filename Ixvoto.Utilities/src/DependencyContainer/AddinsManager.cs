#region using System, ...
using Ixvoto.Utilities.Logging;

using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
#endregion

namespace Ixvoto.Utilities.DependencyContainer
{
    /// <summary>
    /// Manages the loading of all the addins found in the Extensions folder;
    /// </summary>
    public class AddinsManager : IAddinsManager
    {
        #region Properties

        /// <summary>
        /// get the assemblies that were extracted from all the Addins
        /// </summary>
        public IReadOnlyCollection<Assembly> Assemblies { get; private set; }

        /// <summary>
        /// get a dictionary of all the addins indexed by their name
        /// </summary>
        public IReadOnlyDictionary<string, IAddin> Addins { get; private set; }

        /// <summary>
        /// Path of the folder containing all the extensions
        /// </summary>
        public string ExtensionsFolder { get; private set; }

        /// <summary>
        /// 
        /// this command line argument allows to specify a folder in which there's an extension 
        /// this extension shall be loaded at the same time as the one located in the "ExtensionsFolder" folder;
        /// 
        /// Argument Name : -addinFolder=
        /// </summary>
        public const string ArgumentName = "-addinFolder=";
        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// Look for all the addins located in the /Extensions folder, from the root of the executing folder;
        /// 
        /// </summary>
        public AddinsManager()
            : this(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Extensions"), AppSettingsManager.AppSettings)
        {
        }

        /// <summary>
        /// 
        /// Look for all the addins located in the "rootFolder" folder
        /// 
        /// </summary>
        /// <param name="rootFolder">Folder containing all the extension folders</param>
        public AddinsManager(string rootFolder, IAppSettings appSettings)
        {
            ExtensionsFolder = rootFolder;
            if (Directory.Exists(rootFolder) == true)
            {
                LogUtilities.LogInfo("Looking for extensions in {0}", rootFolder);
                IEnumerable<string> addinsDescriptions = Directory.GetFiles(rootFolder, "addin.json", SearchOption.AllDirectories);
                foreach (string arg in Environment.GetCommandLineArgs())
                    if (arg.StartsWith(ArgumentName, StringComparison.InvariantCulture))
                        addinsDescriptions = addinsDescriptions.Concat(new[] { Path.Combine(arg.Substring(ArgumentName.Length), "addin.json") });
                Addins = addinsDescriptions.Select(configurationFilePath => (IAddin)new Addin(configurationFilePath)).Where(a => a.Name != null).GroupBy(a => a.Name).ToDictionary(g => g.Key, g => g.First());
                Assemblies = Addins.Values.Aggregate(new List<Assembly>(), (seed, addin) => { seed.AddRange(addin.Assemblies); return seed; });
                LogUtilities.WriteLine(string.Join(Environment.NewLine, Addins.Select(i => "Extension {0}: - {1}".FormatWith(i.Key, Path.GetFileNameWithoutExtension(i.Value.Assemblies.FirstOrDefault()?.Location)))));

                // Enable all feature defined in all the addins
                foreach (string addinFeature in GetEnabledFeatures())
                    appSettings.EnableExperimentalFeature(addinFeature, true);

            }
            else
            {
                LogUtilities.LogDebug("There is no extensions to be loaded from {0}", rootFolder);
                Assemblies = new Assembly[0];
                Addins = new Dictionary<string, IAddin>(0);
            }
        }
        #endregion

        #region Public Methods

        public CompositionBatch GetCompositionBatch()
        {
            var compositionBatch = new CompositionBatch();
            foreach (var addin in Addins)
                compositionBatch.AddExportedValue(addin.Key, addin.Value);

            return compositionBatch;
        }
        #endregion

        #region IAddin

        /// <summary>
        /// Gets the list of features described in each addin
        /// </summary>
        public IEnumerable<string> GetEnabledFeatures() => 
            Addins.Values.SelectMany(a => a.EnabledFeatures).Distinct();

        
        /// <summary>
        /// Gets the list of parts that shall be disabled in the current addin
        /// </summary>
        public HashSet<string> GetBlackListedParts() => 
            Addins.Values.SelectMany(a => a.BlackListedParts).ToHashSet(StringComparer.InvariantCultureIgnoreCase);

        #endregion
    }
}
