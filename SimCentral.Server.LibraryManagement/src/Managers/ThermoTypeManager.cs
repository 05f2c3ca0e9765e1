using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
#region Using Directives

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Messaging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

#endregion

namespace SimCentral.Server.LibraryManagement.Managers
{
    /// <summary>
    /// PanelManager manages an object's panel information loaded from a ThermoType XML file
    /// </summary>
    public class PanelManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelManager" /> class.
        /// </summary>
        /// <param name="thermoType">Type of the thermo.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="modelTypesPath">The path to the repository's ModelTypes folder (note that we pass
        /// this value into the constructor instead of having the constructor use the IRepositoryEnvironment
        /// service in order to isolate the RepositoryData library from its dependency on 
        /// the Repository.Interfaces library, as described in US122830). </param>
        public PanelManager(string thermoType, string filePath, string modelTypesPath)
        {
            UserAddedElements = new List<Tuple<string, string>>();
            visibility = new HashSet<string>();

            // XmlResolver is null so external entities and DTDs are not resolved while loading.
            var doc = new XmlDocument() { XmlResolver = null };
            try
            {
                // An empty path leaves the document empty rather than throwing, so the normal path
                // runs with no nodes found.
                if (!string.IsNullOrEmpty(filePath))
                {
                    doc.LoadSecure(filePath);
                }
            }
            catch
            {
                // On a load failure the panel managers are created without a document; Dll, Class,
                // Parameters and visibility stay unset, and StartingValues has no modelTypesPath.
                ParameterPanelManager = new GenericPanelManager(thermoType, "Parameters");
                StartingValuePanelManager = new GenericPanelManager(thermoType, "StartingValues");
                MethodPanelManager = new GenericPanelManager(thermoType, "Methods");
                EquilibriumMethodPanelManager = new GenericPanelManager(thermoType, "Equilibrium");
                PropertyMethodPanelManager = new GenericPanelManager(thermoType, "Properties");
                TransportPanelManager = new GenericPanelManager(thermoType, "Transport");
                ModelsPanelManager = new GenericPanelManager(thermoType, "Models");

                return;
            }

            var visibilityNode = doc.SelectNodes("/Layout/Sections/Include");
            if (visibilityNode != null)
            {
                foreach (XmlNode includeNode in visibilityNode)
                {
                    visibility.Add(includeNode.InnerText);
                }
            }

            // A Components element makes the "Components" section visible without an Include
            // entry.
            if (doc.SelectSingleNode("/Layout/Components") != null)
            {
                visibility.Add("Components");
            }

            XmlNode dllNode = doc.SelectSingleNode("/Layout/ExternalDllLinkage/Dll");
            if (dllNode != null)
            {
                Dll = dllNode.InnerText;
            }

            dllNode = doc.SelectSingleNode("/Layout/ExternalDllLinkage/Class");
            if (dllNode != null)
            {
                Class = dllNode.InnerText;
            }

            dllNode = doc.SelectSingleNode("/Layout/ExternalDllLinkage/Parameters");
            if (dllNode != null)
            {
                Parameters = dllNode.InnerText;
            }

            ParameterPanelManager = new GenericPanelManager(thermoType, "Parameters", doc, filePath, modelTypesPath);
            MethodPanelManager = new GenericPanelManager(thermoType, "Methods", doc, filePath, modelTypesPath);
            EquilibriumMethodPanelManager = new GenericPanelManager(thermoType, "Equilibrium", doc, filePath, modelTypesPath);
            PropertyMethodPanelManager = new GenericPanelManager(thermoType, "Properties", doc, filePath, modelTypesPath);
            TransportPanelManager = new GenericPanelManager(thermoType, "Transport", doc, filePath, modelTypesPath);
            ModelsPanelManager = new GenericPanelManager(thermoType, "Models", doc, filePath, modelTypesPath);

            // there are two possible strings for the Starting Values
            if (Visibility("Starting Values") || Visibility("StartingValues"))
            {
                StartingValuePanelManager = new GenericPanelManager(thermoType, "StartingValues", modelTypesPath);
            }
            else
            {
                StartingValuePanelManager = new GenericPanelManager(thermoType, "StartingValues", doc, filePath, modelTypesPath);
            }

            var userAddedNode = doc.SelectSingleNode("/Layout/UserAdded");
            if (userAddedNode != null)
            {
                // Each direct child of UserAdded becomes a (name, default value) pair, kept in
                // document order, duplicates included.
                for (var i = 0; i < userAddedNode.ChildNodes.Count; i++)
                {
                    UserAddedElements.Add(new Tuple<string, string>(userAddedNode.ChildNodes[i].Name,userAddedNode.ChildNodes[i].InnerText));
                }
            }
        }

        /// <summary>
        /// List of user addded elements in pair of Name and Default Value 
        /// </summary>
        public List<Tuple<string, string>> UserAddedElements { get; }

        /// <summary>
        /// Gets the DLL.
        /// </summary>
        public string Dll { get; }

        /// <summary>
        /// Gets the Class.
        /// </summary>
        public string Class { get; }

        /// <summary>
        /// Gets the Parameters.
        /// </summary>
        public string Parameters { get; }

        /// <summary>
        /// Returns whether or not the given section should be shown for the panel
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public bool Visibility(string section) => visibility.Contains(section);

        /// <summary>
        /// Gets the parameter GenericPanelManager.
        /// </summary>
        public GenericPanelManager ParameterPanelManager { get; }

        /// <summary>
        /// Gets the starting value GenericPanelManager.
        /// </summary>
        public GenericPanelManager StartingValuePanelManager { get; }

        /// <summary>
        /// Gets the Models GenericPanelManager.
        /// </summary>
        public GenericPanelManager ModelsPanelManager { get; }

        /// <summary>
        /// Gets the Methods GenericPanelManager.
        /// </summary>
        public GenericPanelManager MethodPanelManager { get; }

        /// <summary>
        /// Gets the Equilibrium GenericPanelManager.
        /// </summary>
        public GenericPanelManager EquilibriumMethodPanelManager { get; }

        /// <summary>
        /// Gets the Properties GenericPanelManager.
        /// </summary>
        public GenericPanelManager PropertyMethodPanelManager { get; }

        /// <summary>
        /// Gets the Transport GenericPanelManager.
        /// </summary>
        public GenericPanelManager TransportPanelManager { get; }

        private readonly HashSet<string> visibility;
    }

    /// <summary>
    /// The management center of all the life-cycle and managments for the create HMB's ThermoTypes. To create, save, load, 
    /// compile and various processing to the PanelManager.
    /// </summary>
    public static class ThermoTypeManager
    {
        /// <summary>
        /// Variable used for Message Bus mechanisam to signal that the ThermoTypeManager processing had been completed.
        /// </summary>
        public const string ThermoTypeManagerInitialized = "ThermoTypeManager_Initialized";

        private static readonly StringComparer CiComparer = StringComparer.OrdinalIgnoreCase;
        /// <summary>
        /// Built with an empty path, so the constructor skips loading and the parse steps run on an
        /// empty document, yielding no visibility, linkage or user-added fields.
        /// </summary>
        private static readonly PanelManager EmptyPanel = new PanelManager(string.Empty, string.Empty, string.Empty);
        private static readonly System.Threading.ReaderWriterLockSlim ReaderWriterLock = new System.Threading.ReaderWriterLockSlim();

        /// <summary>
        /// Used to indicate whether the ThermoTypeManager has been initialized.
        /// </summary>
        private static bool initialized;

        /// <summary>
        /// The ThermoType dictionary consisting of a base name and its ThermoType file path.
        /// </summary>
        private static Dictionary<string, (string, PanelManager)> thermoTypesDictionary;

        /// <summary>
        /// The semicolon delimited list of all available ThermoTypes.
        /// </summary>
        private static string thermoTypeChoices;


        private static Dictionary<string, FluidDisplayItemTemplateControlType> fluidConditionVariables;

        /// <summary>
        /// Gets a list of the available ThermoTypes.
        /// </summary>
        public static string ThermoTypeChoices
        {
            get
            {
                Initialize();
                return thermoTypeChoices;
            }
        }

        public static Dictionary<string, FluidDisplayItemTemplateControlType> FluidConditionVariables
        {
            get
            {
                Initialize();
                return fluidConditionVariables;
            }
        }

        /// <summary>
        /// Returns whether or not the given section should be shown for the panel
        /// </summary>
        /// <param name="thermoType">ThermoType name</param>
        /// <param name="section">The panel section to check visibility for</param>
        /// <returns></returns>
        public static bool Visibility(string thermoType, string section) => PanelManager(thermoType).Visibility(section);

        /// <summary>
        /// Gets the <see cref="GenericPanelManager"/> for all parameters.
        /// </summary>
        /// <param name="thermoType">ThermoType name</param>
        public static GenericPanelManager ParameterPanelManager(string thermoType) => PanelManager(thermoType).ParameterPanelManager;

        /// <summary>
        /// Gets the <see cref="GenericPanelManager"/> for all starting values.
        /// </summary>
        /// <param name="thermoType">ThermoType name</param>
        public static GenericPanelManager StartingValuePanelManager(string thermoType) => PanelManager(thermoType).StartingValuePanelManager;

        /// <summary>
        /// Gets the <see cref="GenericPanelManager"/> for all models.
        /// </summary>
        /// <param name="thermoType">ThermoType name</param>
        public static GenericPanelManager ModelsPanelManager(string thermoType) => PanelManager(thermoType).ModelsPanelManager;

        /// <summary>
        /// Gets the <see cref="GenericPanelManager"/> for all methods.
        /// </summary>
        /// <param name="thermoType">ThermoType name</param>
        public static GenericPanelManager MethodPanelManager(string thermoType) => PanelManager(thermoType).MethodPanelManager;

        /// <summary>
        /// Gets the <see cref="GenericPanelManager"/> for all equilibrium methods.
        /// </summary>
        /// <param name="thermoType">ThermoType name</param>
        public static GenericPanelManager EquilibriumMethodPanelManager(string thermoType) => PanelManager(thermoType).EquilibriumMethodPanelManager;

        /// <summary>
        /// Gets the <see cref="GenericPanelManager"/> for all  property methods.
        /// </summary>
        /// <param name="thermoType">ThermoType name</param>
        public static GenericPanelManager PropertyMethodPanelManager(string thermoType) => PanelManager(thermoType).PropertyMethodPanelManager;

        /// <summary>
        /// Gets the <see cref="GenericPanelManager"/> for all transport methods.
        /// </summary>
        /// <param name="thermoType">ThermoType name</param>
        public static GenericPanelManager TransportPanelManager(string thermoType) => PanelManager(thermoType).TransportPanelManager;

        /// <summary>
        /// This call is used mostly for unit testing to reset the ThermoTypeManager to an uninitialized state.
        /// </summary>
        public static void Clear()
        {
            // Only clears the flag; the dictionaries are rebuilt on the next access.
            initialized = false;
        }

        /// <summary>
        /// Initializes the system for the thermo type library and will only initialize once.  Subsequent 
        /// calls will be ignored.
        /// </summary>
        private static void Initialize()
        {
            try
            {
                // The write lock is taken on every call, including the already-initialized path,
                // so all readers of the static properties are serialized through it.
                ReaderWriterLock.EnterWriteLock();

                // Once initialized, later calls do nothing until Clear resets the flag; a failed
                // run leaves the flag false so the next call rescans.
                if (initialized)
                {
                    return;
                }

                // Both dictionaries are rebuilt from scratch on each initialization, so cached
                // PanelManagers from a previous run are discarded.
                thermoTypesDictionary = new Dictionary<string, (string, PanelManager)>(CiComparer);
                // Case-insensitive keys mean a published variable that differs only in case from
                // an earlier one overwrites it.
                fluidConditionVariables = new Dictionary<string, FluidDisplayItemTemplateControlType>(CiComparer);

                // Defining the base property, Class. It will not be added to the list.
                // Other variables are defined in xml files using <Publish> tag as a child of a <Group> element.
                fluidConditionVariables["Class"] = FluidDisplayItemTemplateControlType.Model;

                var repoEnvironment =
                    DependencyContainer.ServiceProvider.GetService<IRepositoryEnvironment>(DependencyContainer.ServiceProvider.Instance);

                // Scan the libraries for ThermoTypes and piece them together to be managed later to be used for 
                // user choices and runtime instantiation.
                var pathToBaseThermoTypes = Path.Combine(repoEnvironment.ModelTypesDirectory, "ThermoTypes");
                var pathToAddonThermoTypes = Path.Combine(repoEnvironment.ModelTypesDirectory, "ThermoAddons");

                // Built-in types are scanned first; because CheckAndPublishXml keeps the first
                // entry, an add-on with the same file name is logged as duplicated and ignored.
                FindBuiltinThermoTypes(thermoTypesDictionary, pathToBaseThermoTypes);
                FindAddonThermoTypes(thermoTypesDictionary, pathToAddonThermoTypes);

                // removing duplicates, sorting the list of ThermoTypes by name then appending to the list.
                var listOfTypes = new List<string>(
                    thermoTypesDictionary.Keys
                        .Distinct(StringComparer.OrdinalIgnoreCase)
                        .Where(key => key[0] != '-'));
                listOfTypes.Sort(StringComparer.OrdinalIgnoreCase);

                // The list is comma-joined, e.g. keys "PR", "-Hidden", "NRTL" yield "NRTL,PR".
                thermoTypeChoices = string.Join(",", listOfTypes.ToArray());

                // Any thermoType that begins with the '-' marker is left out of the thermo type choices;
                // the marker is then removed from its key in the dictionary.
                string keyName;
                // Loops until no key starts with '-', stripping the marker so lookups by plain
                // name work. Keys were already rendered into thermoTypeChoices above, so marked
                // types stay out of the choices but remain loadable. If the unmarked name already
                // exists, Add throws and the write lock is released by the finally block, leaving
                // initialized false.
                while (!string.IsNullOrEmpty(keyName = thermoTypesDictionary.Keys.FirstOrDefault(key => key[0] == '-')))
                {
                    // removing all the keynames that begin with the marker then replace it with a new key name sans marker
                    var typeToggle = thermoTypesDictionary[keyName];
                    thermoTypesDictionary.Remove(keyName);
                    thermoTypesDictionary.Add(keyName.Substring(1), typeToggle);
                }

                // Published only after the dictionary is fully built, but before initialized is
                // set; the flag is set afterwards, so if publishing throws, initialization reruns.
                DependencyContainer.ServiceProvider.GetService<IMessageBus>(DependencyContainer.ServiceProvider.Instance).Publish(ThermoTypeManagerInitialized);

                initialized = true;
            }
            finally
            {
                ReaderWriterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Finding add-in thermo types
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="addonFolder">The addon folder.</param>
        private static void FindAddonThermoTypes(Dictionary<string, (string, PanelManager)> list, string addonFolder)
        {
            if (!Directory.Exists(addonFolder))
            {
                LogUtilities.LogWarning("Folder {0} for thermo add-ons doesn't exist", addonFolder);
                return;
            }

            try
            {
                var directories = Directory.GetDirectories(addonFolder);

                foreach (var directory in directories)
                {
                    var files = Directory.EnumerateFiles(directory, "*.cfg");
                    foreach (var cfgFile in files)
                    {
                        var pathsInLibrary = File.ReadAllLines(cfgFile);

                        foreach (var oneXmlPath in pathsInLibrary)
                        {
                            // Each line of a .cfg file is a path relative to the folder holding
                            // that .cfg.
                            var fullPath = Path.Combine(Directory.GetParent(cfgFile).FullName, oneXmlPath);

                            if (File.Exists(fullPath))
                            {
                                CheckAndPublishXml(list, fullPath);
                            }
                            else
                            {
                                LogUtilities.LogError("Unable to find '{0}' file in the add-on folder", Path.GetFileName(fullPath)); 
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure stops processing of the remaining add-on folders; entries already
                // added are kept.
                LogUtilities.LogError(ex, " issue while processing the add-on thermo types");
            }
        }

        /// <summary>
        /// Finds ThermoTypes in the system (base) library.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="searchFolder">The search folder.</param>
        private static void FindBuiltinThermoTypes(Dictionary<string, (string, PanelManager)> list, string searchFolder)
        {
            if (!Directory.Exists(searchFolder))
            {
                return;
            }

            try
            {
                var files = Directory.EnumerateFiles(searchFolder, "*.xml");
                foreach (var xmlPath in files)
                {
                    try
                    {
                        CheckAndPublishXml(list, xmlPath);
                    }
                    catch (Exception ex)
                    {
                        LogUtilities.LogError(ex, " issue while processing the built-in thermo type '{0}'", Path.GetFileName(xmlPath));
                    }
                }
            }
            catch (Exception ex)
            {
                // can't do much if things go bad
                LogUtilities.LogError(ex, " issue while processing the built-in thermo types");
            }
        }

        /// <summary>
        /// This method ensures that the file is good and not a duplicate
        /// </summary>
        /// <param name="list">List to add the xml path to</param>
        /// <param name="xmlPath">Path to the loaded file</param>
        private static void CheckAndPublishXml(IDictionary<string, (string, PanelManager)> list, string xmlPath)
        {
            var fileName = Path.GetFileNameWithoutExtension(xmlPath);
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // Files whose name starts with '+' are never registered.
            if (fileName[0] != '+')
            {
                if (!list.ContainsKey(fileName))
                {
                    // Published variables are gathered only for the first file with a given name,
                    // so a duplicate cannot add variables.
                    GetPublishedVariables(xmlPath);
                    // The PanelManager is left null here and built on first request in
                    // PanelManager(string).
                    list.Add(fileName, (xmlPath, null));
                }
                else
                {
                    LogUtilities.LogWarning("Add-on entry '{0}' is duplicated", fileName);
                }
            }
            else
            {
                LogUtilities.LogInfo("Add-on entry '{0}' is skipped", fileName);
            }
        }

        /// <summary>
        /// Some thermotypes have a statement that reports which variables are accessible.
        /// This method polls the thermotype to find the statement that defines those variables.
        /// </summary>
        /// <param name="filePath">Path to the loaded file</param>
        private static void GetPublishedVariables(string filePath)
        {
            var doc = new XmlDocument() { XmlResolver = null };
            try
            {
                doc.LoadSecure(filePath);
            }
            catch (Exception ex)
            {
                // A file that fails to load contributes no variables, but is still registered by
                // the caller.
                LogUtilities.LogInfo("Type: {0}", ex.GetType().Name);
                return;
            }

            var foundNodeList = doc.SelectNodes("//Publish");

            foreach (XmlNode foundNode in foundNodeList)
            {
                var xmlNode = foundNode;
                var parentAttr = xmlNode.ParentNode.Attributes;

                // A Publish element whose parent carries no Type attribute is skipped.
                var typeAttr = parentAttr?["Type"];
                if (typeAttr == null)
                {
                    continue;
                }

                var typeValue = typeAttr.Value;
                var conditionVariable = xmlNode.InnerText;

                // An empty Publish element falls back to the parent's Name attribute as the
                // variable name.
                if (string.IsNullOrEmpty(conditionVariable))
                {
                    conditionVariable = parentAttr["Name"].Value;
                }

                // Type values other than these four are ignored, and a later file can overwrite
                // the control type of an earlier one.
                switch (typeValue)
                {
                    case "CheckBox":
                        fluidConditionVariables[conditionVariable] = FluidDisplayItemTemplateControlType.CheckBox;
                        break;
                    case "RadioButton":
                        fluidConditionVariables[conditionVariable] = FluidDisplayItemTemplateControlType.RadioButton;
                        break;
                    case "ComboBox":
                        fluidConditionVariables[conditionVariable] = FluidDisplayItemTemplateControlType.ComboBox;
                        break;
                    case "Model":
                        fluidConditionVariables[conditionVariable] = FluidDisplayItemTemplateControlType.Model;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the FD-Helper manager for the given thermo type name.
        /// </summary>
        /// <param name="thermoType">ThermoType name</param>
        /// <returns>PanelManager</returns>
        public static PanelManager PanelManager(string thermoType)
        {
            Initialize();

            // Unknown names get the shared EmptyPanel, which has no sections and empty panel
            // managers.
            if (!thermoTypesDictionary.TryGetValue(thermoType, out var tuple))
            {
                return EmptyPanel;
            }

            // A PanelManager is built once per type and cached in the dictionary tuple.
            if (tuple.Item2 != null)
            {
                return tuple.Item2;
            }

            // This lazy creation runs outside the lock, so concurrent first requests may each
            // build a PanelManager and write the dictionary.
            var repo = DependencyContainer.ServiceProvider.GetService<IRepositoryEnvironment>(DependencyContainer.ServiceProvider.Instance);

            // Note that we pass the repository's ModelTypesDirectory value into new PanelManager() constructor
            // instead of having the PanelManager constructor use the IRepositoryEnvironment service to
            // retrieve the value itself. This isolates the RepositoryData library from its dependency on 
            // the Repository.Interfaces library (US122830).
            var newPanelManager = new PanelManager(thermoType, tuple.Item1, repo.ModelTypesDirectory);
            // The cached entry keeps the key as passed; with the case-insensitive comparer it
            // replaces the existing entry.
            thermoTypesDictionary[thermoType] = (tuple.Item1, newPanelManager);

            return newPanelManager;
        }

    }
}
