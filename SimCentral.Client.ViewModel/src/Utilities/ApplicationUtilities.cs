using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.ViewModel;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Factory;

namespace SimCentral.Client.ViewModel.Utilities
{
    /// <summary>
    /// Utility process for common extendable application functionality.
    /// </summary>
    public static class ApplicationUtilities
    {
        /// <summary>
        ///   Lock Object to be used by lock mechanism.
        /// </summary>
        private static readonly object LockObject = new object();

        /// <summary>
        ///   Holds the value of simulation pane preferences folder.
        /// </summary>
        private static string simCentralPreferenceFolderPath;

        /// <summary>
        ///   Holds the value of SimBuilder User Preference Folder Path.
        /// </summary>
        private static string simCentralUserPreferenceFolderPath;

        /// <summary>
        ///   Holds the folder of the last imported simulation.
        /// </summary>
        private static string lastImportedSimulationPath;

        /// <summary>
        ///   Holds the folder of the last exported simulation.
        /// </summary>
        private static string lastExportedSimulationPath;

        /// <summary>
        /// Gets or sets the value of simulation pane preferences folder.
        /// </summary>
        public static string SimCentralPreferenceFolderPath
        {
            get 
            { 
                return simCentralPreferenceFolderPath ?? (simCentralPreferenceFolderPath = ClientConfigs.SimCentralPreferencesPath); 
            }

            set 
            { 
                simCentralPreferenceFolderPath = value; 
            }
        }

        /// <summary>
        ///  Gets or sets the value of SimBuilder User Preference Folder Path.
        /// </summary>
        public static string SimCentralUserPreferenceFolderPath
        {
            get 
            { 
                return simCentralUserPreferenceFolderPath ?? (simCentralUserPreferenceFolderPath = ClientConfigs.SimCentralUserPreferencesPath); 
            }  

            set 
            {
                simCentralUserPreferenceFolderPath = value;  
            }
        }

        /// <summary>
        ///  Gets the preference file (xml) path.
        /// </summary>
        public static string SimCentralPreferenceFile 
        { 
            get { return System.IO.Path.Combine(SimCentralUserPreferenceFolderPath, StringResources.PreferenceFileName); } 
        }

        /// <summary>
        ///  Gets the default preference file xml path.
        /// </summary>
        public static string DefaultPreferenceFile
        {
            get { return System.IO.Path.Combine(SimCentralUserPreferenceFolderPath, StringResources.DefaultPreferenceFileName); }
        }

        /// <summary>
        ///  Gets the default layout file path.
        /// </summary>
        public static string DefaultLayoutFilePath
        {
            get { return System.IO.Path.Combine(SimCentralUserPreferenceFolderPath, StringResources.DefaultLayoutFileName); }
        }

        /// <summary>
        ///  Gets the dock layout file path.
        /// </summary>
        public static string DockLayoutFilePath
        {
            get { return System.IO.Path.Combine(SimCentralUserPreferenceFolderPath, StringResources.DockLayoutFileName); }
        }

        /// <summary>
        ///  Gets the default simulation pane layout file path .
        /// </summary>
        public static string SimCentralDefaultLayoutFilePath
        {
            get { return System.IO.Path.Combine(SimCentralPreferenceFolderPath, StringResources.SimCentralDefaultLayoutFileName); }
        }

        /// <summary>
        ///  Gets the default preference file xml path.
        /// </summary>
        public static string SimCentralDefaultPreferencesPath
        {
            get { return System.IO.Path.Combine(SimCentralPreferenceFolderPath, StringResources.SimCentralDefaultPreferencesFileName); }
        }

        /// <summary>
        /// Returns the default user preferences
        /// </summary>
        /// <returns>default user preferences</returns>
        public static UserPreferences ApplyDefaultPreferences()
        {
            UserPreferences preferences = new UserPreferences
            {
                BackgroundColor = "#FFFFFFFF",
                SelectedTheme = "Light",
                IsSnapshotRealParameterValuesChecked = true,
                IsSnapshotLoadHistoryChecked = true,
                IsSnapshotVariableCalculatedValuesChecked = true,
                IsSnapshotVariableSpecificationStatusChecked = true,
                IsSnapshotVariableSpecifiedValuesChecked = true,
                IsSnapshotVariableStateValuesChecked = true,
                IsSnapshotExternalTagDataChecked = true,
                IsKeywordViewChecked = true,
                IsSimulationManagerChecked = true,
                IsKeywordPaneVisible = true,
                IsMiniInspectorChecked = true,
                IsHomePageChecked = true,
                IsSimulationManagerPaneVisible = true,
                IsBridgingChecked = true
            };

            string enableRoleSelection = ConfigurationManager.AppSettings["EnableRoleSelection"];
            if (enableRoleSelection != null && !bool.Parse(enableRoleSelection))
            {
                preferences.SelectedRoleName = "Simulation Building";
            }

            return preferences;
        }

        /// <summary>
        /// Gets the current selected theme
        /// </summary>
        /// <param name="userPreference">UserPreferences</param>
        /// <returns>Current selected theme</returns>
        private static string GetSelectedTheme(XElement userPreference)
        {
            CommonConstants.Theme theme;
            if (Enum.TryParse((string)userPreference.Element("SelectedTheme"), out theme))
            {
                return theme.ToString();
            }

            return "Light";
        }

        /// <summary>
        /// Reads the preferences.
        /// </summary>
        /// <param name="resourceManager">resource</param>
        /// <returns>The user preferences</returns>
        public static UserPreferences ReadUserPreferences(IResourceManager resourceManager)
        {
            return ReadUserPreferences(SimCentralPreferenceFile, resourceManager);
        }

        /// <summary>
        /// Reads the preferences.
        /// </summary>
        /// <param name="preferenceFile"> preference file name</param>
        /// <param name="resourceManager">resource</param>
        /// <returns>The user preferences</returns>
        public static UserPreferences ReadUserPreferences(String preferenceFile, IResourceManager resourceManager)
        {
            lock (LockObject)
            {
                try
                {
                    return System.IO.File.Exists(preferenceFile) ? GetUserPreferences(XDocument.Load(preferenceFile), resourceManager) : null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Updates the value of a single element in the user preference file.
        /// </summary>
        /// <param name="elementName">elementname</param>
        /// <param name="elementValue">elementvalue</param>
        public static void UpdateUserPreference(string elementName, string elementValue)
        {
            lock (LockObject)
            {
                if (System.IO.File.Exists(SimCentralPreferenceFile))
                {
                    XDocument doc = XDocument.Load(SimCentralPreferenceFile);
                    doc.Descendants(@"UserPreferences").Single().SetElementValue(elementName, elementValue);
                    doc.Save(SimCentralPreferenceFile);
                }
            }
        }

        /// <summary>
        /// Saves the user preferences to XML file..
        /// </summary>
        /// <param name="preferences">The user preferences.</param>
        public static void SavePreferencesToXml(IUserPreferences preferences)
        {
            CheckIsFolderExists();
            try
            {
                lock (LockObject)
                {
                    var attributeOverride = new XmlAttributeOverrides();
                    var editor = new XmlAttributes { XmlIgnore = false };
                    attributeOverride.Add(typeof(UserPreferences), "SelectedRoleName", editor);
                    attributeOverride.Add(typeof(UserPreferences), "DefaultSimulationTemplateName", editor);
                    attributeOverride.Add(typeof(UserPreferences), "DefaultUomSlate", editor);
                    var xs = new XmlSerializer(preferences.GetType(), attributeOverride);
                    using (var wr = new System.IO.StreamWriter(SimCentralPreferenceFile))
                    {
                        xs.Serialize(wr, preferences);
                        wr.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in writing user preferences to XML file.\nError:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Saves the default user preferences values to XML file..
        /// </summary>
        /// <param name="preferences">The user preferences.</param>
        public static void SaveDefaultPreferencesToXml(IUserPreferences preferences)
        {
            CheckIsFolderExists();
            try
            {
                lock (LockObject)
                {
                    var xs = new XmlSerializer(preferences.GetType());
                    using (var wr = new System.IO.StreamWriter(DefaultPreferenceFile))
                    {
                        xs.Serialize(wr, preferences);
                        wr.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in writing user preferences to XML file.\nError:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Checks whether the specified folder exists.
        /// </summary>
        private static void CheckIsFolderExists()
        {
            if (!System.IO.Directory.Exists(SimCentralPreferenceFolderPath))
            {
                System.IO.Directory.CreateDirectory(SimCentralPreferenceFolderPath);
            }

            if (!System.IO.Directory.Exists(SimCentralUserPreferenceFolderPath))
            {
                System.IO.Directory.CreateDirectory(SimCentralUserPreferenceFolderPath);
            }
        }

        /// <summary>
        /// Gets the user preferences.
        /// </summary>
        /// <param name="xmlDoc">The XML document.</param>
        /// <param name="resourceManager">resource</param>
        /// <returns>The user preferences loaded from xml file.</returns>
        private static UserPreferences GetUserPreferences(XDocument xmlDoc, IResourceManager resourceManager)
        {
            try
            {
                AssertUtilities.IsNotNull(xmlDoc);
                return xmlDoc.Descendants("UserPreferences").Where(userpref => userpref != null)
                    .Select(userpref => InitializeUserPreference(userpref, resourceManager)).FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("Error in Reading User preferences from XML file.\nError:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Initializes the user preference.
        /// </summary>
        /// <param name="userPref">The XML element.</param>
        /// <param name="resourceManager">resource</param>
        /// <returns>The initialized user preference.</returns>
        private static UserPreferences InitializeUserPreference(XElement userPref, IResourceManager resourceManager)
        {
            UserPreferences userPreference = new UserPreferences();

            userPreference.IsDataValueBorderVisible = userPref.Element("IsDataValueBorderVisible") != null &&
                                                      Convert.ToBoolean((string)userPref.Element("IsDataValueBorderVisible"));
            userPreference.SelectedRoleName = userPref.Element("SelectedRoleName") != null ? (string)userPref.Element("SelectedRoleName") : string.Empty;
            userPreference.DefaultSimulationTemplateName = (string)userPref.Element("DefaultSimulationTemplateName");
            userPreference.DefaultUomSlate = (string)userPref.Element("DefaultUomSlate");
            userPreference.GlobalThresholdDisplayValue = userPref.Element("GlobalThresholdDisplayValue") != null
                ? Convert.ToDouble((string)userPref.Element("GlobalThresholdDisplayValue"), System.Globalization.CultureInfo.InvariantCulture.NumberFormat)
                : 1e-09;

            SetThemeAndBackground(userPref, userPreference, resourceManager);
            SetPanePreferences(userPref, userPreference);
            SetSnapShotPreference(userPref, userPreference);
            SetEditorSettings(userPref, userPreference);
            SetHelpSettings(userPref, userPreference);
            SetRunScriptGroupSettings(userPref, userPreference);
           
            return userPreference;
        }

        /// <summary>
        /// Sets the preferences for run script group box
        /// </summary>
        /// <param name="userPref">Xelement containing values</param>
        /// <param name="userPreference">User preference object that is set with values from xml file</param>
        private static void SetRunScriptGroupSettings(XElement userPref, UserPreferences userPreference)
        {
            userPreference.SelectedScriptFileName = userPref.Element("SelectedScriptFileName") != null
                                                        ? (string)userPref.Element("SelectedScriptFileName")
                                                        : string.Empty;
            userPreference.ShowScriptConsoleWindow = userPref.Element("ShowScriptConsoleWindow") != null && Convert.ToBoolean(userPref.Element("ShowScriptConsoleWindow").Value);
        }

        /// <summary>
        /// Sets the preferences for help
        /// </summary>
        /// <param name="userPref">Xelement containing values.</param>
        /// <param name="userPreference">User preference object that is set with values from xml file.</param>
        private static void SetHelpSettings(XElement userPref, UserPreferences userPreference)
        {
            userPreference.HelpMode = userPref.Element("HelpMode") != null
                                                        ? (string)userPref.Element("HelpMode")
                                                        : string.Empty;
        }

        /// <summary>
        /// Sets the preferences for theme
        /// </summary>
        /// <param name="userPref">Xelement containing values</param>
        /// <param name="userPreference">User preference object that is set with values from xml file</param>
        /// <param name="resourceManager">resource</param>
        private static void SetThemeAndBackground(XElement userPref, UserPreferences userPreference, IResourceManager resourceManager)
        {
            userPreference.SelectedTheme = GetSelectedTheme(userPref);
            userPreference.BackgroundColor = (string)userPref.Element("BackgroundColor") 
                ?? resourceManager.ThemeBackground().ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the preferences for pane visibility
        /// </summary>
        /// <param name="userPref">Xelement containing values</param>
        /// <param name="userPreference">User preference object that is set with values from xml file</param>
        private static void SetPanePreferences(XElement userPref, UserPreferences userPreference)
        {
            userPreference.IsKeywordPaneVisible = GetPanePreference(userPref, "IsKeywordViewChecked", false);
            userPreference.IsSimulationManagerPaneVisible = GetPanePreference(userPref, "IsSimulationManagerChecked", false);
            userPreference.IsStatusBarChecked = GetPanePreference(userPref, "IsStatusBarChecked", false);
            userPreference.IsMiniInspectorChecked = GetPanePreference(userPref, "IsMiniInspectorChecked", true);
            userPreference.IsHomePageChecked = GetPanePreference(userPref, "IsHomePageChecked", true);
            userPreference.IsRequiredBadgesVisible = GetPanePreference(userPref, "IsRequiredBadgesVisible", true);
            userPreference.IsAlarmPanelChecked = GetPanePreference(userPref, "IsAlarmPanelChecked", false);
            userPreference.IsLogChecked = GetPanePreference(userPref, "IsLogChecked", false);
            userPreference.IsShowingBalloonMessageChecked = GetPanePreference(userPref, "IsShowingBalloonMessageChecked", true);

        }

        /// <summary>
        /// Sets the preferences for snapshot
        /// </summary>
        /// <param name="userPref">Xelement containing values</param>
        /// <param name="userPreference">User preference object that is set with values from xml file</param>
        private static void SetSnapShotPreference(XElement userPref, UserPreferences userPreference)
        {
            userPreference.IsSnapshotRealParameterValuesChecked = GetPanePreference(userPref, "IsSnapshotRealParameterValuesChecked", false);
            userPreference.IsSnapshotLoadHistoryChecked = GetPanePreference(userPref, "IsSnapshotLoadHistoryChecked", false);
            userPreference.IsSnapshotVariableCalculatedValuesChecked = GetPanePreference(userPref, "IsSnapshotVariableCalculatedValuesChecked", false);
            userPreference.IsSnapshotVariableSpecificationStatusChecked = GetPanePreference(userPref, "IsSnapshotVariableSpecificationStatusChecked", false);
            userPreference.IsSnapshotVariableSpecifiedValuesChecked = GetPanePreference(userPref, "IsSnapshotVariableSpecifiedValuesChecked", false);
            userPreference.IsSnapshotVariableStateValuesChecked = GetPanePreference(userPref, "IsSnapshotVariableStateValuesChecked", false);
            userPreference.IsSnapshotExternalTagDataChecked = GetPanePreference(userPref, "IsSnapshotExternalTagDataChecked", false);
        }

        /// <summary>
        /// Sets the editor settings - ShowGridLines, SnapToGrid, ShowRulers and ShowGuidelines
        /// </summary>
        /// <param name="userPref">User preferences as XElement</param>
        /// <param name="userPreference">User preference</param>
        private static void SetEditorSettings(XElement userPref, IEditorSetting userPreference)
        {
            userPreference.ShowGridLines = GetPanePreference(userPref, "ShowGridLines", false);
            userPreference.SnapToGrid = GetPanePreference(userPref, "SnapToGrid", false);
            userPreference.ShowRulers = GetPanePreference(userPref, "ShowRulers", false);
            userPreference.ShowGuidelines = GetPanePreference(userPref, "ShowGuidelines", false);
            userPreference.IsBridgingChecked = GetPanePreference(userPref, "IsBridgingChecked", true);
        }

        /// <summary>
        /// Creates and gets the preference pane status
        /// </summary>
        /// <param name="userPref">Xelement containing values</param>
        /// <param name="prefName">Name of the pane</param>
        /// <param name="status">Default status</param>
        /// <returns>true/false</returns>
        private static bool GetPanePreference(XElement userPref, string prefName, bool status)
        {
            return userPref.Element(prefName) != null ? Convert.ToBoolean(userPref.Element(prefName).Value) : status;
        }

        public enum OperationType
        {
            Export, Import
        }

        /// <summary>
        /// Returns if the color selected is valid.
        /// </summary>
        /// <param name="color">Color</param>
        /// <returns>true/false</returns>
        public static bool IsValidColor(string color)
        {
            var cc = new System.Windows.Media.ColorConverter();
            return cc.IsValid(color);
        }

        /// <summary>
        /// Method to compare dates
        /// </summary>
        /// <param name="currentDate">The Current DateTime</param>
        /// <param name="expiryDate">The Expiry DateTime</param>
        /// <returns>TRUE: if Current DateTime is greater than Expiry Date time, False otherwise</returns>
        public static bool CompareDateTime(DateTime currentDate, DateTime expiryDate)
        {
            return DateTime.Compare(currentDate, expiryDate) > 0;
        }

        /// <summary>
        /// Exit program if no document is present.
        /// </summary>
        public static void ExitProgram()
        { 
            LogUtilities.WriteLine("entering ExitProgram()");
            try
            {
                PrepareApplicationExit();

                // Close the MainWindow
                DependencyContainer.ServiceProvider.GetService<System.Windows.Window>(DependencyContainer.ServiceProvider.Instance)?.Close();
            }
            catch (Exception ex)
            {
                throw new DoesNotExecuteException(ex);
            }
           
            LogUtilities.WriteLine("leaving ExitProgram()");
        }

        /// <summary>
        /// Does all necessary things for exit the application.
        /// </summary>
        public static void PrepareApplicationExit()
        {
            // Write ViewModel information.
            LogUtilities.LogSeparatorLine();
            LogUtilities.WriteLine("The application is exiting.");
            IxvotoViewModelBase.LogViewModelCounts();
            LogUtilities.LogSeparatorLine();

            // Disconnect from SimCentral.
            ServerFactory.ClientDataAccess.Disconnect();

            // Remove the performance counters and dispose the container as the application exits.
            AppSettingsManager.PerformanceCounters.RemoveAllCounterInstance();
            var instance = DependencyContainer.ServiceProvider.Instance;
            if (instance is DependencyContainer.MefBootstrap)
            {
                DependencyContainer.MefBootstrap.DisposeContainer();
            }

            // Shut down the application.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Gets the simulation save file path(export) or load file path(import)
        /// </summary>
        /// <param name="optionType">Option type whether export or import</param>
        /// <param name="simName">Simulation Name </param>
        /// <returns>save/load file</returns>
        public static string GetSimFileName(int optionType, string simName)
        {
            switch ((OperationType)optionType)
            {
                case OperationType.Export:
                    {
                        var exportSimulationPath = GetSaveDialogFile(GetDialogForExport(simName));
                        if (!exportSimulationPath.IsNullOrEmpty())
                        {
                            lastExportedSimulationPath = System.IO.Path.GetDirectoryName(exportSimulationPath);
                        }

                        return exportSimulationPath;
                    }

                case OperationType.Import:
                    {
                        var importSimulationPath = GetOpenDialogFile(GetDialogForImport(simName));
                        if (!importSimulationPath.IsNullOrEmpty())
                        {
                            lastImportedSimulationPath = System.IO.Path.GetDirectoryName(importSimulationPath);
                        }

                        return importSimulationPath;
                    }

                default:
                    throw new NotImplementedException("Feature not implemented");
            }
        }

        /// <summary>
        /// Gets the MySimulations Folder path.
        /// </summary>
        /// <returns>String containing My path.</returns>
        private static string GetMySimulationsFolder()
        {
            string myPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\My Simulations";
            if (!System.IO.Directory.Exists(myPath))
            {
                System.IO.Directory.CreateDirectory(myPath);
            }

            return myPath;
        }

        /// <summary>
        /// Provides the dialog box implementation object for Import.
        /// </summary>
        /// <param name="simName">Simulation Name</param>
        /// <returns>specified import implementation dialogue box</returns>
        private static IFileDialogService GetDialogForImport(string simName)
        {
            var myPath = GetMySimulationsFolder();
            var dialogBox = DependencyContainer.ServiceProvider.GetService<IFileDialogService>(DependencyContainer.ServiceProvider.Instance);

            dialogBox.InitialDirectory = FileUtilities.IsDirectoryValid(lastImportedSimulationPath)
                                             ? lastImportedSimulationPath
                                             : myPath;
            dialogBox.FileName = simName;
            dialogBox.DefaultExtType = ".simx";
            dialogBox.FilterCriteria = "All Files (*.pdf, *.simx, *.xlsx, *.xltx)|*.pdf; *.simx; *.xlsx; *.xltx|Simulation XML (*.simx, *.xml)|*.simx; *.xml";

            return dialogBox;
        }

        /// <summary>
        /// Provides the dialog box implementation object for Export.
        /// </summary>
        /// <param name="simName">simulation name</param>
        /// <returns>specifies export implementation dialog box</returns>
        private static IFileDialogService GetDialogForExport(string simName)
        {
            var myPath = GetMySimulationsFolder();
            var dialogBox = DependencyContainer.ServiceProvider.GetService<IFileDialogService>(DependencyContainer.ServiceProvider.Instance);

            dialogBox.InitialDirectory = FileUtilities.IsDirectoryValid(lastExportedSimulationPath)
                                             ? lastExportedSimulationPath
                                             : myPath;
            dialogBox.FileName = simName;
            dialogBox.DefaultExtType = ".simx";
            dialogBox.FilterCriteria = "Simulation XML (*.simx)| *.simx|Zipped Simulation XML (*.zip)|*.zip";

            return dialogBox;
        }

        /// <summary>
        /// Gets the open dialog File
        /// </summary>
        /// <param name="importExportFile">Open Dialog file path</param>
        /// <returns>specified open dialog file</returns>
        private static string GetOpenDialogFile(IFileDialogService importExportFile)
        {
            importExportFile.OpenFile();
            return importExportFile.FileName;
        }

        /// <summary>
        /// Gets the save dialog File
        /// </summary>
        /// <param name="importExportFile">Save Dialogfile path</param>
        /// <returns> specified save dialog file</returns>
        private static string GetSaveDialogFile(IFileDialogService importExportFile)
        {
            importExportFile.SaveFile();
            return importExportFile.FileName;
        }
    }
}
