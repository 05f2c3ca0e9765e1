using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using SimCentral.Client.ObveRo.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace SimCentral.Client.ObveRo.Builder
{
    /// <summary>
    /// The connection to SimCentral files located on the file system
    /// </summary>
    [Export(typeof(ISimCentralDataSource))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimCentralDataSource : ISimCentralDataSource
    {
        /// <summary>
        /// Creates the SVG drawing for a simulation; GetTableData awaits it only after a successful
        /// data read whose SVG file is missing or older than the simx file.
        /// </summary>
        private readonly ISVGHelper svgHelper;
        /// <summary>
        /// Used for the existence checks and reads in GetSVGDataSet, ProcessLibrarySchema and
        /// FeedUOMProperties; the other methods here call File and Directory directly, so they do
        /// not go through it.
        /// </summary>
        private readonly ISystemEnvironment systemEnvironment;
        /// <summary>
        /// Static list of parameter and variable metadata read from libx files by
        /// FeedUOMProperties. It only grows, is shared by every instance in the process, and is
        /// searched linearly by Parent (used as a table name) and Name. The library schema builds
        /// one table per distinct Parent found here.
        /// </summary>
        private static readonly List<UOMProperties> UomProperties = new List<UOMProperties>();
        /// <summary>
        /// Static index of the same kind of libx metadata keyed "Parent:Name", for example
        /// "Pump:P". FeedUOMProperties_New fills it only while it is empty, and the first entry for
        /// a key wins. Only the data path in ConstructDataSet and GetUOMForColumn_New read it.
        /// </summary>
        private static readonly IDictionary<string, UOMProperties> uomProperties_New = new Dictionary<string, UOMProperties>();
        /// <summary>
        /// Static map from a variable type's DisplayName to its InternalUnit, loaded from
        /// VariableTypes.xml. GetUOMForColumn replaces it on every call, while GetUOMForColumn_New
        /// loads it only while it is empty, so whichever ran last decides what the other lookups
        /// see.
        /// </summary>
        private static Dictionary<string, string> variableType = new Dictionary<string, string>();
        /// <summary>
        /// Connector instance name to the model named at the start of its ToPort; rebuilt by
        /// InitializeFeedsAndProducts.
        /// </summary>
        private Dictionary<string, string> feeds = null;
        /// <summary>
        /// Connector instance name to the model named at the start of its FromPort; rebuilt by
        /// InitializeFeedsAndProducts.
        /// </summary>
        private Dictionary<string, string> products = null;
        /// <summary>
        /// Model name to the connector instances that end at it. ConstructData_New reads it to fill
        /// the Feeds column, so InitializeFeedsAndProducts must run before any row is built; until
        /// then it is null.
        /// </summary>
        private Dictionary<string, List<string>> reverseFeeds = null;
        /// <summary>
        /// Model name to the connector instances that start at it, read by ConstructData_New for
        /// the Products column under the same ordering rule as reverseFeeds.
        /// </summary>
        private Dictionary<string, List<string>> reverseProducts = null;

        /// <summary>
        /// Current process id as text, appended to the timing log lines written during data reads.
        /// </summary>
        private string ProcessCallId
        {
            get
            {
                return Process.GetCurrentProcess().Id.ToString();
            }
        }


		/// <summary>
		/// Capture Default values for port variable  
		/// </summary>
		private readonly Dictionary<string, string> portVariablesUOM = new Dictionary<string, string>
        {
             { "F", "kmol/s"}, {"P", "kPa"}, { "H", "kJ/kmol"}, {"Hr", "kJ/kmol"}, { "z", "mole fraction"}, { "zr", "mole fraction"}, {"El", "m"},
        };

        /// <summary>
        /// Constructur for SimCentralDataSource
        /// </summary>
        /// <param name="svgHelper">Class helps to get SVG Data from Simulaton file</param>
        /// <param name="systemEnvironment">Exposes items in the OS environment</param>
        [ImportingConstructor]
        public SimCentralDataSource(ISVGHelper svgHelper, ISystemEnvironment systemEnvironment)
        {
            // Both dependencies come from MEF; with the Shared creation policy one instance serves
            // every importer, so the instance fields above are shared by all of its callers as
            // well.
            this.svgHelper = svgHelper;
            this.systemEnvironment = systemEnvironment;
        }

        /// <summary>
        /// Gets the Table data async 
        /// </summary>
        /// <param name="inputData">Gets simulation name and snapshot name</param>
        /// <param name="exportFolderPath">Gets the connector configuration data</param>
        /// <returns>Returns the data</returns>
        public async Task<ValueTuple<ReturnCode, DataSet>> GetTableData(InputData inputData, string exportFolderPath)
        {
            // The extension is appended here, so GetSimxFileLocation keeps the name as is while
            // IsSVGGenerated below receives the bare name and adds it itself; for "Plant" the file
            // read is "Plant.simx".
            string simulationName = inputData.SimulationName + ".simx";
            string snapshotName = inputData.SnapshotName;
            LogUtilities.LogInfo("Start reading data for SimCentral Simulation:{0}, SnapshotName:{1}", simulationName, snapshotName);

            // No model filter is passed, so every model in the simulation becomes a table. A null
            // or empty snapshot name leaves those tables without columns and gives E_No_Data,
            // which also skips the SVG step below, as does any other non-success code.
            ReturnCode returnCode = GenerateSimulationDataSet(simulationName, snapshotName, exportFolderPath
                , null, out DataSet simulationDataSet);

            // Success code
            if (returnCode.Equals(ReturnCode.E_Success) && !IsSVGGenerated(inputData.SimulationName, exportFolderPath))
            {
                // Generate the SVG files
                await svgHelper.GenerateSVG(simulationName, exportFolderPath);
            }

            // The dataset is returned with every code; after a logged exception inside
            // GenerateSimulationDataSet it can be partly filled.
            return (returnCode, simulationDataSet);
        }

        /// <summary>
        /// Gets the schema for the Table 
        /// </summary>
        /// <param name="simulationName">Capture the simulation name</param>
        /// <param name="exportFolderPath">Capture the connector configuration data</param>
        /// <returns>Gets the data set</returns>
        public async Task<ValueTuple<ReturnCode, DataSet>> GetTableSchema(string simulationName, string exportFolderPath)
        {
            DataSet schemaDataSet;
            // The measure block wraps the whole call, including the awaited thread-pool work, so
            // its timing covers the full schema build.
            using (LogUtilities.DiagCommunication.Measure.Block(null))
            {
                LogUtilities.LogDebug("SimCentralDataSource -> GetTableSchema method started");
                // Stays E_UnExpected_Fail when GetSchema throws, because the catch below only
                // logs.
                ReturnCode returnCode = ReturnCode.E_UnExpected_Fail;
                schemaDataSet = new DataSet();
                LogUtilities.LogDebug("SimCentralDataSource -> GetTableSchema method SimulationName:{0}", simulationName);
                try
                {
                    // GetSchema runs on the thread pool. Its out argument is a captured local, so
                    // when GetSchema throws, schemaDataSet still holds whatever dataset GetSchema
                    // had assigned before the exception. ConfigureAwait(false) lets the remaining
                    // lines run on any thread.
                    returnCode = await Task.Run(() => GetSchema(null, null, simulationName, exportFolderPath, null, out schemaDataSet)).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    LogUtilities.LogError(ex);
                }
                LogUtilities.LogDebug("SimCentralDataSource -> GetTableSchema method completed with returnCode:{0}", returnCode);
                return (returnCode, schemaDataSet);
            }
        }

        /// <summary>
        /// Gets the SVG data
        /// </summary>
        /// <param name="simulationName">Captures the name of the simulation file</param>
        /// <param name="exportFolderPath">Captures the path of the Simulation Folder</param>
        /// <returns>Returns the SvgViewer dataset</returns>
        public (ReturnCode returnCode, string svgFilePath, DataSet dataSet) GetSVGDataSet(string simulationName, string exportFolderPath)
        {
            using (LogUtilities.DiagCommunication.Measure.Block(null))
            {
                // Created up front so the missing-file path still returns a non-null, empty
                // dataset.
                DataSet svgDataSet = new DataSet();
                // Get SVG file path
                string svgFile = Path.Combine(
                    ConfigUtilities.GetSVGOutputFolder(exportFolderPath)
                    , Path.ChangeExtension(simulationName, "svg"));

                // For "Plant" or "Plant.simx" the file looked up is "Plant.svg" in the SVG output
                // folder, the same name IsSVGGenerated checks; the path is returned on both
                // outcomes.
                if (!systemEnvironment.FileExists(svgFile))
                {
                    return (ReturnCode.E_No_Data, svgFile, svgDataSet);
                }

                // The whole SVG text goes into a single row of a single string column named
                // "Data".
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add(new DataColumn("Data", typeof(string)));
                dataTable.MinimumCapacity = 1;
                DataRow newRow = dataTable.NewRow();
                newRow[0] = systemEnvironment.FileReadAllText(svgFile);
                dataTable.Rows.Add(newRow);
                svgDataSet.Tables.Add(dataTable);

                // The read goes through systemEnvironment, like the existence check above.
                return (ReturnCode.E_Success, svgFile, svgDataSet);
            }
        }

        /// <summary>
        /// To render the schema for the table
        /// </summary>
        /// <param name="dataSourceName">Capture the name of the data source</param>
        /// <param name="ProductName">Captures the name of the ProductName</param>
        /// <param name="simulationName">Captures the name of the simulation file</param>
        /// <param name="exportFolderPath">Captures the path of the Simulation Folder</param>
        /// <param name="UOPName">Captures the name of the simulation name</param>
        /// <param name="dataSet">Capture dataset</param>
        /// <returns>Gets the schema for the table</returns>
        public ReturnCode GetSchema(string dataSourceName, string ProductName, string simulationName, string exportFolderPath, string UOPName, out DataSet dataSet)
        {
            // The format string is built from nameof pieces; the doubled braces survive
            // interpolation as the {0} to {3} placeholders filled by the trailing arguments.
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(GetSchema)} method started with dataSourceName:{{0}}, " + $"\r\n {nameof(ProductName)}:{{1}}, " + $"\r\n {nameof(simulationName)}:{{2}}, " + $"\r\n {nameof(UOPName)}:{{3}}", dataSourceName, ProductName, simulationName, UOPName);

            // Named and assigned before any check, so the out value is never null, even on the
            // early returns.
            dataSet = new DataSet("SimulationSchema");
            // An empty export folder stops here with E_No_Data before any file access.
            if (string.IsNullOrEmpty(exportFolderPath))
            {
                LogUtilities.LogError(new Exception("Invalid export folder path"));
                return ReturnCode.E_No_Data;
            }


            // A non-empty name that ContainsFilePathSystem does not flag selects the simulation
            // schema; an empty name or a flagged one falls through to the library schema, which
            // ignores the name.
            if (!string.IsNullOrEmpty(simulationName) && !(simulationName.ContainsFilePathSystem()))
            {
                // Only the text before the first '|' is used as the simulation name, so
                // "Plant|extra" reads "Plant".
                string[] simulationNameParameter = simulationName.Split('|');
                simulationName = simulationNameParameter[0];
                return ProcessSimulationSchema(simulationName, exportFolderPath, ref dataSet);
            }
            else
            {
                // ProcessLibrarySchema throws DirectoryNotFoundException when no library folder
                // exists, and GetSchema does not catch it; GetTableSchema does.
                return ProcessLibrarySchema(exportFolderPath, ref dataSet);
            }
        }

        /// <summary>
        /// Processes the simulation schema
        /// </summary>
        /// <param name="simulationName">Capture the name of the simulation</param>
        /// <param name="exportFolderPath">Capture path the simulation result folder</param>
        /// <param name="dataSet"> Capture the dataset</param>
        /// <returns> Get enum Return code after completion </returns>
        private ReturnCode ProcessSimulationSchema(string simulationName, string exportFolderPath, ref DataSet dataSet)
        {
            // Get simx file location
            string simxFile = GetSimxFileLocation(simulationName, exportFolderPath, out string simulationsPath);
            // GetSimxFileLocation returns null for a missing file and an empty string when the
            // simulations folder itself is missing; both end here with E_File_Not_Found.
            if (string.IsNullOrEmpty(simxFile))
            {
                LogUtilities.LogDebug("SimCentralDataSource -> GetSchema method completed with returnCode:{0}", ReturnCode.E_File_Not_Found);
                return ReturnCode.E_File_Not_Found;
            }
            XmlDocument xmlDocument = ConfigUtilities.LoadSimulationAsXmlDocument(simxFile);

            // Each model name maps to its "Library.Type" value, and CreateDataTables then makes
            // the tables from those values before any columns are known.
            Dictionary<string, string> nameTypeValues = ExtractNameTypeValues(xmlDocument);

            // Create Data Tables for the various name & Type Name combination
            ConfigUtilities.CreateDataTables(nameTypeValues, ref dataSet);

            // The reader gets the full simx path returned above, whereas GenerateSimulationDataSet
            // joins the folder and name itself.
            var simxReader = new SimxReader(simxFile, exportFolderPath);

            // Connectors resturns list of Connector Instance info contains from port ,to port name with Stream contains list of connectors models with stream data
            IList<ConnectorInstanceInfo> streamsConnectionsWithUOP = simxReader.GetConnectionModels();

            // Only the first snapshot that has Data shapes the schema; later snapshots add
            // nothing.
            ProcessSnapshots(xmlDocument, nameTypeValues, exportFolderPath, simxReader, streamsConnectionsWithUOP, ref dataSet);

            // A schema has no rows, so success needs at least one table with a column; tables
            // created but never given columns do not count.
            ReturnCode returnCode = dataSet.Tables.Cast<DataTable>().Any(x => x.Columns.Count > 0) ? ReturnCode.E_Success : ReturnCode.E_No_Data;
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(GetSchema)} method completed with returnCode:{{0}}", returnCode);
            return returnCode;
        }

        /// <summary>
        /// Extracts the name type values
        /// </summary>
        /// <param name="xmlDocument">Xml document data</param>
        /// <returns>Returns the name and type</returns>
        private Dictionary<string, string> ExtractNameTypeValues(XmlDocument xmlDocument)
        {
            // Maps each model's Name to "Library.Type": a model with Name "Pump1", Library
            // "Process" and Type "Pump" gives "Pump1" to "Process.Pump". The first model with a
            // given name wins and nameless models are skipped.
            Dictionary<string, string> nameTypeValues = new Dictionary<string, string>();
            XmlNodeList simulationModels = GetModelsFromSimulation(xmlDocument);

            foreach (XmlNode node in simulationModels)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    string name = ConfigUtilities.GetXmlNodeValue(childNode, "Name");
                    string type = ConfigUtilities.GetXmlNodeValue(childNode, "Type");
                    string library = ConfigUtilities.GetXmlNodeValue(childNode, "Library");

                    if (!string.IsNullOrEmpty(name))
                    {
                        // A missing library or type still leaves the dot, so a model without
                        // Library gives ".Pump".
                        string nameFromType = $"{library}.{type}";
                        if (!nameTypeValues.ContainsKey(name))
                        {
                            nameTypeValues.Add(name, nameFromType);
                        }
                    }
                }
            }
            return nameTypeValues;
        }

        /// <summary>
        /// Process the snapshot data
        /// </summary>
        /// <param name="xmlDocument">Gets the xml document for the snapshot</param>
        /// <param name="nameTypeValues">Capture the details of the name type values</param>
        /// <param name="exportFolderPath">Capture path of the result folder</param>
        /// <param name="simxReader">Capture the simulation file details</param>
        /// <param name="streamsConnectionsWithUOP">Capture the file details</param>
        /// <param name="dataSet">Capture dataset</param>
        private void ProcessSnapshots(XmlDocument xmlDocument, Dictionary<string, string> nameTypeValues, string exportFolderPath, SimxReader simxReader, IList<ConnectorInstanceInfo> streamsConnectionsWithUOP, ref DataSet dataSet)
        {
            // Snapshot elements are matched by tag name anywhere in the document and visited in
            // document order.
            XmlNodeList resultCollection = xmlDocument.GetElementsByTagName("Snapshot");
            foreach (XmlNode result in resultCollection)
            {
                string resultData = ConfigUtilities.GetXmlNodeValue(result, "Data");
                string resultName = ConfigUtilities.GetXmlNodeValue(result, "Name");
                // Snapshots without Data are passed over; the first one with Data is processed and
                // the loop then stops.
                if (!string.IsNullOrEmpty(resultData))
                {
                    // Data holds one "key,value" line per variable; the line "Pump1.P,101.3" gives
                    // key "Pump1.P" and value "101.3".
                    List<string> resultRows = resultData.Split('\n').ToList();

                    /*
                        Filter data by Operational element:Unit Operation, Feed-Specification,Stream, Divider,Operator,
                        CoolerOperator, SplitterValveOperator,MultiPhaseMixerOperator
                    */
                    foreach (KeyValuePair<string, string> nameTypeValue in nameTypeValues)
                    {
                        // A line belongs to a model when the text before its first dot equals the
                        // model name, ignoring case. A matched line without a comma throws
                        // IndexOutOfRangeException and a repeated key makes ToDictionary throw
                        // ArgumentException; neither is caught in this method, so the schema build
                        // stops and GetTableSchema logs it.
                        Dictionary<string, string> result1 = resultRows.Where(row => row.Split(',')[0].Split('.')[0].Equals(nameTypeValue.Key, StringComparison.OrdinalIgnoreCase))
                            .ToDictionary(row => row.Split(',')[0], row => row.Split(',')[1]);

                        // Construct the dataset
                        ConstructDataSet_ForSchema(exportFolderPath, nameTypeValues, result1, dataSet, streamsConnectionsWithUOP);
                    }

                    // 1. Get all snapshot as a list
                    IDictionary<string, string> snapShotData = simxReader.GetSnapshotData(resultName);

                    // 4. Create Streams data
                    GetStreamData_Schema(resultName, exportFolderPath, simxReader, streamsConnectionsWithUOP, snapShotData, null, null, ref dataSet);

                    // Leaving here means later snapshots never add columns, so the schema reflects
                    // only the first snapshot with Data.
                    break;
                }
            }
        }

        /// <summary>
        /// Builds one table per Parent found in the libx files, each with a Name column and one
        /// column per parameter or variable. Because UomProperties is static and only grows, the
        /// tables also cover libraries read by earlier calls in the same process, including those
        /// read by GetUOMForColumn.
        /// </summary>
        private ReturnCode ProcessLibrarySchema(string exportFolderPath, ref DataSet dataSet)
        {
            var uOPSimulationFolder = ConfigUtilities.GetSimulationsFolder(exportFolderPath);
            // The libraries folder is derived from the simulations folder of the export path.
            string uOPLibrariesFolder = ConfigUtilities.GetLibXFolderLocation(uOPSimulationFolder);

            if (!systemEnvironment.DirectoryExists(uOPLibrariesFolder))
            {
                // The fixed folder under LOCALAPPDATA is used whenever the configured one is
                // missing; the check below then decides whether either exists.
                uOPLibrariesFolder = Path.Combine(Environment.GetEnvironmentVariable("LOCALAPPDATA"), "ZaldeLin\\SimCentral\\Data\\Library");
            }

            // With neither folder present the library schema cannot be built, so this throws
            // instead of returning a code.
            if (string.IsNullOrEmpty(uOPLibrariesFolder) || !systemEnvironment.DirectoryExists(uOPLibrariesFolder))
            {
                throw new DirectoryNotFoundException("Contoso Process Simulation product is not installed properly or Integration Service is not running with Service account");
            }

            // One XmlDocument is reused for every libx file; each Load inside GetLibXToXMLDocument
            // replaces its content.
            XmlDocument xmlDocument = new XmlDocument();

            // Uop Properties
            FeedUOMProperties(uOPLibrariesFolder, xmlDocument);

            // Create Library Unit Operation DataTable
            List<string> UoP = UomProperties.Select(uop => uop.Parent).Distinct().ToList();
            // CreateLibraryDataTable drops any table with the same name first, so running this
            // again on a dataset rebuilds the tables instead of duplicating them.
            foreach (string table in UoP)
            {
                this.CreateLibraryDataTable(table, ref dataSet);
            }

            // Library All Operation dataset
            dataSet = ConfigUtilities.GetUOPData(UoP, null, dataSet);
            // Success needs only one table, even one holding just the Name column.
            ReturnCode returnCode = dataSet.Tables.Count > 0 ? ReturnCode.E_Success : ReturnCode.E_No_Data;
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(GetSchema)} method completed with returnCode:{{0}}", returnCode);
            return returnCode;
        }

        /// <summary>
        /// Create library data table based on the UOM Properties
        /// </summary>
        /// <param name="uop">Gets the uop</param>
        /// <param name="dataSet">Capture the dataset</param>
        private void CreateLibraryDataTable(string uop, ref DataSet dataSet)
        {
            // The table is named with the trimmed Parent, and the column filter below compares
            // against that trimmed name ignoring case.
            DataTable dataTable = new DataTable(uop.Trim());
            // A Parent with no metadata leaves the dataset unchanged.
            if (!UomProperties.Any(x => x.Parent.Equals(uop, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }
            // Distinct keeps one column per metadata Name even when several libraries list it.
            List<string> columns = UomProperties.Where(column => column.Parent.Equals(dataTable.TableName, StringComparison.OrdinalIgnoreCase))
               .Select(column => column.Name).Distinct().ToList();

            // An existing table of that name is dropped, so the new one replaces it with columns
            // rebuilt from the current metadata.
            if (dataSet.Tables.Contains(dataTable.TableName))
            {
                dataSet.Tables.Remove(dataTable.TableName);
            }

            // Add Library columns in data table
            AddLibraryColumns(dataTable, columns);
            // Added only after all columns exist.
            dataSet.Tables.Add(dataTable);
        }

        /// <summary>
        /// Adds the column for the library data
        /// </summary>
        /// <param name="dataTable">Capture the data table</param>
        /// <param name="columns">Capture the columns</param>
        private void AddLibraryColumns(DataTable dataTable, List<string> columns)
        {
            // Name always comes first and describes the unit operation itself; it carries an empty
            // UOM so it has the same two extended properties as the other columns.
            if (!dataTable.Columns.Contains("Name"))
            {
                DataColumn dataColumn = new DataColumn("Name")
                {
                    ExtendedProperties = {
                        { "UOM", string.Empty },
                        { "Description", "Name of the Unit Operation" }
                    }
                };
                dataTable.Columns.Add(dataColumn);
            }

            foreach (string columnName in columns)
            {
                // A name already present is skipped, so it keeps the UOM and Description of its
                // first occurrence.
                DataColumn column = new DataColumn(columnName);
                if (!dataTable.Columns.Contains(column.ColumnName))
                {
                    // Units and descriptions are looked up by the text after the last dot, so
                    // "Inlet.F" looks up "F".
                    string columnData = columnName.Split('.').Last();
                    string uom = GetUOMValue(dataTable.TableName, columnData);
                    string description = GetDescriptionValue(dataTable.TableName, columnData);

                    column.ExtendedProperties.Add("UOM", uom);
                    column.ExtendedProperties.Add("Description", description);
                    dataTable.Columns.Add(column);
                }
            }
        }

        /// <summary>
        /// Gets the UOM value for the table and column
        /// </summary>
        /// <param name="tableName">Capture the name of the table</param>
        /// <param name="columnName">Capture the column name</param>
        /// <returns>Gets the UOM value</returns>
        private string GetUOMValue(string tableName, string columnName)
        {
            // Parent is compared ignoring case but Name exactly; the Type of the first matching
            // entry is used.
            string Type = UomProperties.Where(uom => uom.Parent.Equals(tableName, StringComparison.OrdinalIgnoreCase)
            && uom.Name.Equals(columnName)).Select(uom => uom.Type).FirstOrDefault();

            string uom;
            // When no entry matches, Type is null and the unit is empty.
            if (Type == null || !variableType.TryGetValue(Type, out uom))
            {
                return string.Empty;
            }
            // The unit is the InternalUnit VariableTypes.xml gives for that type's DisplayName;
            // while variableType has not been loaded every column gets an empty unit.
            return uom;
        }

        /// <summary>
        /// Gets the description value for the table and column
        /// </summary>
        /// <param name="tableName">Capture the name of the table</param>
        /// <param name="columnName">Capture the column name</param>
        /// <returns>Gets the description value</returns>
        private string GetDescriptionValue(string tableName, string columnName)
        {
            // Same match rule as GetUOMValue; returns null, not an empty string, when nothing
            // matches, and AddLibraryColumns stores that null as the Description property.
            return UomProperties.Where(uom => uom.Parent.Equals(tableName, StringComparison.OrdinalIgnoreCase)
              && uom.Name.Equals(columnName)).Select(uom => uom.Description).FirstOrDefault();
        }

        /// <summary>
        /// Get the UOM for the given column from variableType
        /// </summary>
        /// <param name="UOPName">The name of the UOP Name</param>
        /// <param name="columnName">Sent column name to fetch the UOM value</param>
        /// <param name="serverPath">Passing the server path to move the UOM value</param>
        /// <returns>Return the UOM value</returns>
        private string GetUOMForColumn(string UOPName, string columnName, string serverPath)
        {
            LogUtilities.LogDebug("SimCentralDataSource -> GetUOMforColumn method started with UOPName:{0}, " + $"\r\n {nameof(columnName)}:{{1}}, " + $"\r\n {nameof(serverPath)}:{{2}}", UOPName, columnName, serverPath);
            string UOMValue = string.Empty;
            try
            {
                // VariableTypes.xml is expected directly in the libraries folder; when it is
                // absent the FileNotFoundException is caught below and the unit is empty.
                string librariesFolder = ConfigUtilities.GetLibXFolderLocation(serverPath);
                string variableTypeXMLFile = Path.Combine(librariesFolder, "VariableTypes.xml");
                LogUtilities.LogDebug("SimCentralDataSource -> GetUOMforColumn method variableTypeXML:{0}", variableTypeXMLFile);
                if (!File.Exists(variableTypeXMLFile))
                {
                    throw new FileNotFoundException($"{variableTypeXMLFile} file not found in {librariesFolder} location ");
                }
                XDocument xDocument = XDocument.Load(variableTypeXMLFile);

                // Rebuilds the static map on every call, keeping only VariableType elements that
                // have both a DisplayName and an InternalUnit child. Two entries with the same
                // DisplayName make ToDictionary throw before the assignment, so the catch returns
                // an empty unit and variableType keeps its previous content.
                variableType = xDocument.Descendants("VariableType").Select(variable => new { variable, displaName = variable.Element("DisplayName") })
                    .Where(e => e.displaName != null).Select(e => new { e, internalUnits = e.variable.Element("InternalUnit") }).
                    Where(e => e.internalUnits != null).Select(e => new { InternalUnit = e.internalUnits.Value, DisplayName = e.e.displaName.Value }).ToDictionary(value => value.DisplayName, key => key.InternalUnit);

                string librariesFolderUOP = ConfigUtilities.GetLibXFolderLocation(serverPath);
                LogUtilities.LogDebug("SimCentralDataSource -> GetUOMforColumn method serverPath:{0}", librariesFolderUOP);
                // A literal %LOCALAPPDATA% token in the configured path is expanded by hand before
                // the directory check.
                if (librariesFolderUOP.Contains("%LOCALAPPDATA%"))
                {
                    librariesFolderUOP = librariesFolderUOP.Replace("%LOCALAPPDATA%", Environment.GetEnvironmentVariable("LOCALAPPDATA"));
                }

                string librariesFolderPath = librariesFolderUOP;

                // Without a library folder the unit is empty, although variableType has already
                // been reloaded above.
                if (string.IsNullOrEmpty(librariesFolderPath) || !Directory.Exists(librariesFolderPath))
                {
                    return string.Empty;
                }

                XmlDocument xmlDocumentLibX = new XmlDocument();
                // Appends the libx metadata to the static UomProperties list.
                // ConstructDataSet_ForSchema calls this method only while that list is empty and
                // reads the list directly afterwards.
                FeedUOMProperties(librariesFolderPath, xmlDocumentLibX);


                // Checks string contains '.' or not 
                int lastIndexed = columnName.LastIndexOf('.');
                // Only the last dotted segment is matched: "Inlet.F" becomes "F", and a name
                // without a dot is used whole.
                if (lastIndexed >= 0)
                {
                    columnName = columnName.Substring(lastIndexed + 1);
                }

                // Here Parent must match the table name exactly, including case, unlike the other
                // lookups over UomProperties, which ignore case.
                string variabletypeName = UomProperties.Where(uom => uom.Parent.Equals(UOPName) && uom.Name.Equals(columnName)).Select(uom => uom.Type).FirstOrDefault();

                if (variabletypeName != null && variableType.TryGetValue(variabletypeName, out string variableResult))
                {
                    UOMValue = variableResult;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing VariableTypes.xml or a bad libx file, is logged
                // and yields an empty unit instead of stopping the schema build.
                LogUtilities.LogError(ex);
            }
            LogUtilities.LogDebug("SimCentralDataSource -> GetUOMforColumn method completed");
            return UOMValue;
        }

        /// <summary>
        /// Read the UOP values from all libx files available in the simulation and fill it in UomProperties
        /// </summary>
        /// <param name="simulationUOPPath">Sent path to read the simulation libx files</param>
        /// <param name="document">Pass the document to , write the xml in string format</param>
        private void FeedUOMProperties(string simulationUOPPath, XmlDocument document)
        {
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(FeedUOMProperties)} method started with {nameof(simulationUOPPath)}:{{0}}", simulationUOPPath);
            // Searches the folder and all its subfolders, unlike FeedUOMProperties_New, which
            // reads the top folder only.
            var libraryFiles = systemEnvironment.GetFiles(simulationUOPPath, "*.libx", SearchOption.AllDirectories);

            foreach (var libraryFile in libraryFiles)
            {
                // Returns an empty string for files whose name contains "Flui", and those files
                // are skipped.
                var sampleXML = GetLibXToXMLDocument(libraryFile, document);
                if (!string.IsNullOrEmpty(sampleXML))
                {
                    // The file name without extension is passed as the library name to the
                    // extraction helpers.
                    string libName = libraryFile != null ? Path.GetFileNameWithoutExtension(libraryFile) : string.Empty;
                    // The text being parsed has had its root namespace declaration and "info:"
                    // prefixes removed by GetLibXToXMLDocument.
                    XDocument xDocumentLibX = XDocument.Parse(sampleXML);

                    // Extract Parameter element
                    ProcessLibXParameters(xDocumentLibX, libName);

                    // Extract Variable element
                    ProcessLibXVariables(xDocumentLibX, libName);
                }
            }
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(FeedUOMProperties)} method completed");
        }

        /// <summary>
        /// Get the stream data for the schema
        /// </summary>
        /// <param name="snapshotName">Capture the snapshot name</param>
        /// <param name="exportFolderPath">Capture the export folder path</param>
        /// <param name="simxReader">Capture the simx file details</param>
        /// <param name="connectionModelList">Capture  the connection list</param>
        /// <param name="snapShotData">Capture the snap shot data</param>
        /// <param name="FilterUOP">Capture the filter data for UOP</param>
        /// <param name="UOPName">Capture UOP Name</param>
        /// <param name="dataset">Capture the dataset</param>
        private void GetStreamData_Schema(string snapshotName, string exportFolderPath, SimxReader simxReader,
            IList<ConnectorInstanceInfo> connectionModelList, IDictionary<string, string> snapShotData
            , IList<string> FilterUOP, string UOPName, ref DataSet dataset)
        {
            LogUtilities.LogDebug($"Start reading the Stream schema {nameof(snapshotName)}:{{0}}", snapshotName);

            // Any earlier "Process.Stream" table is dropped before the stream tables are rebuilt.
            if (dataset.Tables.Contains("Process.Stream"))
            {
                dataset.Tables.Remove("Process.Stream");
            }

            // A fresh LibrariesDefinition is created per call and handed to the summary.
            LibrariesDefinition libs = new LibrariesDefinition();

            string exportSimulationsFolder = ConfigUtilities.GetSimulationsFolder(exportFolderPath);
            string exportLibrariesFolder = ConfigUtilities.GetLibXFolderLocation(exportSimulationsFolder);
            LogUtilities.LogDebug("SimCentralDataSource -> GetStreamData_Schema method librariesFolder:{0}", exportLibrariesFolder);

            // A literal %LOCALAPPDATA% token in the configured path is expanded before the
            // existence check.
            if (exportLibrariesFolder.Contains("%LOCALAPPDATA%"))
            {
                exportLibrariesFolder = exportLibrariesFolder.Replace("%LOCALAPPDATA%", Environment.GetEnvironmentVariable("LOCALAPPDATA"));
            }

            // Falls back to the fixed folder under LOCALAPPDATA when the configured one is
            // missing; unlike ProcessLibrarySchema there is no second check, so LibXReader
            // receives the fallback path whether or not it exists.
            if (!Directory.Exists(exportLibrariesFolder))
            {
                exportLibrariesFolder = Path.Combine(Environment.GetEnvironmentVariable("LOCALAPPDATA"), "ZaldeLin\\SimCentral\\Data\\Library");
            }

            LibXReader libReader = new LibXReader(exportLibrariesFolder);

            // The summary receives the connection list and snapshot values the caller already
            // read.
            SimulationStreamSummary summary = new SimulationStreamSummary(libs, simxReader, libReader, snapshotName)
            {
                // Added this method to rebuild the streamConnection model list and Export operation data
                connectionModelList = connectionModelList,
                snapshotData = snapShotData
            };

            // GenerateStreamSummary must run before AllStreamsSummary is read below.
            summary.GenerateStreamSummary();

            // This writer is created only to supply the component attribute names for the
            // Components table.
            StreamSummaryWriter summaryWirter = new StreamSummaryWriter();
            // Component Columns only need to create once
            foreach (var item in summary.AllStreamsSummary)
            {
                // ADD COLUMN ONLY IF THERE AREN'T ANY ,IF THERE ARE ANYL THEN THEYS SHOULD BE IDENTICAL
                GetStreamsSchema(item.Key.Split(':')[0] + '.', item.Value.Properties, ref dataset);
            }

            // Creates Components schema
            CreateComponentsSchema(summaryWirter.ComponentsAttributes, ref dataset);

            // ProcessSnapshots passes null for both the filter and the name; the dataset may be
            // replaced by the one GetUOPData returns, which is why it is passed by reference.
            dataset = ConfigUtilities.GetUOPData(FilterUOP, UOPName, dataset);

            LogUtilities.LogDebug("Completed reading Streams schema");
        }

        /// <summary>
        /// Create data table for the components schema
        /// </summary>
        /// <param name="componentsAttributes">Capture the component attributes</param>
        /// <param name="dataSet">Capture the dataset</param>
        private void CreateComponentsSchema(IList<string> componentsAttributes, ref DataSet dataSet)
        {
            LogUtilities.LogDebug("SimCentralDataSource -> CreateComponentsSchema method started");

            // An existing Components table is taken out and, since it already has columns,
            // re-added unchanged; only a new table gets columns here.
            DataTable dataTable = new DataTable("Components");
            if (dataSet.Tables.Contains(dataTable.TableName))
            {
                dataTable = dataSet.Tables[dataTable.TableName];
                dataSet.Tables.RemoveAt(dataSet.Tables.IndexOf(dataTable));
            }

            if (dataTable.Columns.Count == 0)
            {
                // One column per component attribute, defaulting to DBNull, with an empty UOM and
                // no Description.
                foreach (string component in componentsAttributes)
                {
                    DataColumn column = new DataColumn(component);
                    column.DefaultValue = DBNull.Value;
                    column.ExtendedProperties.Add("UOM", string.Empty);
                    dataTable.Columns.Add(column);
                }
            }

            // With no attributes the new table has no columns and is not added, so the dataset
            // ends without a Components table.
            if (dataTable != null && dataTable.Columns.Count > 0)
            {
                dataSet.Tables.Add(dataTable);
            }

            LogUtilities.LogDebug("SimCentralDataSource -> CreateComponentsSchema method completed");
        }

        /// <summary>
        /// Get the Stream data for the schema
        /// </summary>
        /// <param name="libraryName">Capture the library name</param>
        /// <param name="properties">Capture the structure information</param>
        /// <param name="dataset">Capture the dataset</param>
        private void GetStreamsSchema(string libraryName, IReadOnlyDictionary<string,
            List<StreamReportEntry>> properties, ref DataSet dataset)
        {
            LogUtilities.LogDebug("SimCentralDataSource -> GetStreamsSchema method started" + $" {nameof(libraryName)}:{{0}}", libraryName);


            // Copies the read-only map into a Dictionary keyed by port or phase name; each value
            // lists the report entries that become columns.
            Dictionary<string, List<StreamReportEntry>> nameValuePair = properties.
                             Select(col => new { Keys = col.Key, Value = col.Value })
                             .ToDictionary(Keys => Keys.Keys, Value => Value.Value);

            // "Associated To" is added before Name in the bulk, phase and component tables.
            string streamFieldName = "Associated To";
            foreach (string port in nameValuePair.Keys)
            {
                // The returned table name is a lookup key; an existing table of that name is taken
                // out below and used instead, so entries from several streams accumulate in one
                // table.
                DataTable dataTable = CreateDataTableForPhase(port, libraryName);

                // if the datatable is noll , its flow type, there is nothing to be created here
                if (dataTable == null)
                {
                    continue;
                }

                if (dataset.Tables.Contains(dataTable.TableName))
                {
                    dataTable = dataset.Tables[dataTable.TableName];
                    dataset.Tables.RemoveAt(dataset.Tables.IndexOf(dataTable));
                }

                // Each entry decides which table receives its NameTag column; the checks below run
                // for every entry but only add columns that are missing.
                foreach (StreamReportEntry column in nameValuePair[port])
                {

                    // With a libraryName prefix of "Process." this matches the table
                    // "Process.Material Flow Bulk".
                    if (dataTable.TableName.Equals(libraryName + "Material Flow Bulk"))
                    {

                        if (!dataTable.Columns.Contains(streamFieldName))
                        {
                            dataTable.Columns.Add(streamFieldName);
                        }
                        if (!dataTable.Columns.Contains("Name"))
                        {
                            dataTable.Columns.Add("Name");
                        }
                    }

                    // Vapor, Liquid1 and Liquid2 entries share one phase table, so it also gets a
                    // Phase column.
                    if (dataTable.TableName.Equals(libraryName + "Material Flow Phase"))
                    {
                        if (!dataTable.Columns.Contains(streamFieldName))
                        {
                            dataTable.Columns.Add(streamFieldName);
                        }

                        if (!dataTable.Columns.Contains("Name"))
                        {
                            dataTable.Columns.Add("Name");
                        }

                        if (!dataTable.Columns.Contains("Phase"))
                        {
                            dataTable.Columns.Add("Phase");
                        }
                    }
                    // Bulk entries flagged StreamDetails go to the Stream table rather than the
                    // bulk table. Every flagged entry of the port is passed each time, which
                    // CreateStreamsSchema tolerates because it only adds missing columns.
                    if (dataTable.TableName.Equals(libraryName + "Material Flow Bulk") && (column.StreamDetails == true))
                    {
                        var streamSchema = nameValuePair[port].Where(streams => streams.StreamDetails == true).ToList();
                        CreateStreamsSchema(libraryName, streamSchema, ref dataset);
                    }
                    else if (dataTable.TableName.Equals(libraryName + "Material Flow Bulk") && column.CompValues != null && column.CompValues.Count >= 1)
                    {
                        // Bulk entries with component values go to their own Bulk Component table
                        // and add no column to the bulk table.
                        CreateBulkComponentsSchema(libraryName, column, ref dataset);
                    }
                    else if (column.CompValues != null && column.CompValues.Count >= 1)
                    {
                        // Extract Connector-Instance.Phase-Instance and inside store in data table -> Components-Data-Table
                        DataTable dataTablePhase = new DataTable(libraryName + "Phase Component");
                        // Any other entry with component values goes to one shared Phase Component
                        // table, taken out and re-added so its columns accumulate.
                        if (dataset.Tables.Contains(libraryName + "Phase Component"))
                        {
                            dataTablePhase = dataset.Tables[libraryName + "Phase Component"];
                            dataset.Tables.RemoveAt(dataset.Tables.IndexOf(dataTablePhase));
                        }

                        if (!dataTablePhase.Columns.Contains(streamFieldName))
                        {
                            dataTablePhase.Columns.Add(streamFieldName);
                        }

                        if (!dataTablePhase.Columns.Contains("Name"))
                        {
                            dataTablePhase.Columns.Add("Name");
                        }

                        if (!dataTablePhase.Columns.Contains("Phase"))
                        {
                            dataTablePhase.Columns.Add("Phase");
                        }

                        // A new writer per entry supplies the component attribute names used as
                        // columns.
                        StreamSummaryWriter summaryWirter = new StreamSummaryWriter();
                        foreach (string attribute in summaryWirter.ComponentsAttributes)
                        {
                            if (!dataTablePhase.Columns.Contains(attribute))
                            {
                                dataTablePhase.Columns.Add(attribute);
                            }
                        }

                        // The entry's own NameTag is added after the fixed and attribute columns.
                        if (!dataTablePhase.Columns.Contains(column.NameTag))
                        {
                            dataTablePhase.Columns.Add(column.NameTag);
                        }

                        dataset.Tables.Add(dataTablePhase);
                    }
                    else
                    {
                        // Entries with neither component values nor stream details become a plain
                        // column of the port's table.
                        if (!dataTable.Columns.Contains(column.NameTag))
                        {
                            dataTable.Columns.Add(column.NameTag);
                        }
                    }
                }

                // A table that was taken out or newly created is added back once, after all of its
                // entries.
                if (!dataset.Tables.Contains(dataTable.TableName))
                {
                    dataset.Tables.Add(dataTable);
                }
            }
            LogUtilities.LogDebug("SimCentralDataSource -> GetStreamsSchema method completed");
        }

        /// <summary>
        /// Create data table for the phase name
        /// </summary>
        /// <param name="item">Capture the item</param>
        /// <param name="libraryName">Capture teh libr</param>
        /// <returns>Gets the data table</returns>
        private DataTable CreateDataTableForPhase(string item, string libraryName)
        {
            // Used for keys outside the switch: the table is then named after the key itself.
            DataTable dataTable = new DataTable(item);

            // The result of TryParse is ignored; when parsing fails enumObject holds the default
            // value of Phases, and the switch runs on that.
            Enum.TryParse(item, out Phases enumObject);
            switch (enumObject)
            {
                case Phases.BulkFlow:
                    dataTable = new DataTable(libraryName + "Material Flow Bulk");
                    break;

                case Phases.Vapor:
                case Phases.Liquid1:
                case Phases.Liquid2:
                    dataTable = new DataTable(libraryName + "Material Flow Phase");
                    break;

                // Liquid returns null, and GetStreamsSchema then skips that key entirely.
                case Phases.Liquid:
                    return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Create datat table for the bulk phase
        /// </summary>
        /// <param name="libraryName">Capture the library name</param>
        /// <param name="columnName">Capture the column name</param>
        /// <param name="dataset">Capture teh dataset</param>
        private void CreateBulkComponentsSchema(string libraryName, StreamReportEntry columnName, ref DataSet dataset)
        {
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(CreateBulkComponentsSchema)} method started" + $" {nameof(libraryName)}:{{0}}", libraryName);
            string streamFieldName = "Associated To";
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(CreateBulkComponentsSchema)} method {nameof(streamFieldName)}:{{0}}", streamFieldName);

            // The table name is the prefix plus "Bulk Component", such as "Process.Bulk
            // Component"; an existing one is taken out and extended.
            DataTable dataTable = new DataTable(libraryName + "Bulk Component");
            if (dataset.Tables.Contains(libraryName + "Bulk Component"))
            {
                dataTable = dataset.Tables[libraryName + "Bulk Component"];
                dataset.Tables.RemoveAt(dataset.Tables.IndexOf(dataTable));
            }

            if (!dataTable.Columns.Contains(streamFieldName))
            {
                dataTable.Columns.Add(streamFieldName);
            }

            if (!dataTable.Columns.Contains("Name"))
            {
                dataTable.Columns.Add("Name");
            }

            // Component attribute columns follow the fixed "Associated To" and Name columns.
            StreamSummaryWriter summaryWirter = new StreamSummaryWriter();
            foreach (string attribute in summaryWirter.ComponentsAttributes)
            {
                if (!dataTable.Columns.Contains(attribute))
                {
                    dataTable.Columns.Add(attribute);
                }
            }

            // The entry's own NameTag is added last.
            if (!dataTable.Columns.Contains(columnName.NameTag))
            {
                dataTable.Columns.Add(columnName.NameTag);
            }

            dataset.Tables.Add(dataTable);
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(CreateBulkComponentsSchema)} method completed");
        }

        /// <summary>
        /// Create streams schema for the library name 
        /// </summary>
        /// <param name="libraryName">Captures the library name</param>
        /// <param name="streamsSchema">Gets the streams schema</param>
        /// <param name="dataset">Captures the dataset</param>
        private void CreateStreamsSchema(string libraryName, List<StreamReportEntry> streamsSchema, ref DataSet dataset)
        {
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(CreateStreamsSchema)} method started" + $" {nameof(libraryName)}:{{0}}", libraryName);
            // Starts with a new table; when streamsSchema is empty nothing is added to the
            // dataset.
            DataTable dataTable = new DataTable(libraryName + "Stream");
            foreach (StreamReportEntry columnName in streamsSchema)
            {
                // The table is taken out and re-added on every entry, so after the loop exactly
                // one Stream table of this name is present.
                if (dataset.Tables.Contains(libraryName + "Stream"))
                {
                    dataTable = dataset.Tables[libraryName + "Stream"];
                    dataset.Tables.RemoveAt(dataset.Tables.IndexOf(dataTable));
                }

                // Name, Connected From and Connected To are the fixed leading columns, followed by
                // one column per entry NameTag.
                if (!dataTable.Columns.Contains("Name"))
                {
                    dataTable.Columns.Add("Name");
                }

                if (!dataTable.Columns.Contains("Connected From"))
                {
                    dataTable.Columns.Add("Connected From");
                }

                if (!dataTable.Columns.Contains("Connected To"))
                {
                    dataTable.Columns.Add("Connected To");
                }

                if (!dataTable.Columns.Contains(columnName.NameTag))
                {
                    dataTable.Columns.Add(columnName.NameTag);
                }
                dataset.Tables.Add(dataTable);
            }
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(CreateStreamsSchema)} method completed");
        }

        /// <summary>
        /// Construct the StreamConnections that converts to a table of data and names it appropriately with unit of measures defined
        /// </summary>
        /// <param name="exportFolderPath">Simulation path which is used to get the simulation directory for the given relative path</param>
        /// <param name="nameTypeValues">Gets the NameType values</param>
        /// <param name="result">Capture the result dictionary</param>
        /// <param name="dataSet">Capture the dataset</param>
        /// <param name="streamConnectionList">Capture the stream connection list</param>
        private void ConstructDataSet_ForSchema(string exportFolderPath,
            IDictionary<string, string> nameTypeValues, Dictionary<string, string> result, DataSet dataSet, IList<ConnectorInstanceInfo> streamConnectionList)
        {
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(ConstructDataSet_ForSchema)} method started");
            try
            {
                // Construct Data Set For Simx type
                var dataTable = new DataTable();
                // Each key such as "Pump1.Inlet.F" names a column of the model's type table.
                foreach (string columnName in result.Keys)
                {
                    string[] parts = columnName.Split('.');

                    // To Get UOM and Description from USW file need to remove types in name
                    string typeKey = nameTypeValues[parts[0]];
                    // The model's type table is removed here and added back after the loop, so its
                    // columns grow as models of the same type are processed.
                    if (dataSet.Tables.Contains(typeKey))
                    {
                        dataTable = dataSet.Tables[nameTypeValues[parts[0]]];
                        dataSet.Tables.RemoveAt(dataSet.Tables.IndexOf(dataTable));
                    }

                    List<string> columnNameParts = parts.ToList<string>();
                    columnNameParts.RemoveAt(0);

                    // Name, Feeds and Products are ensured on every key; Feeds and Products are
                    // typed as string arrays.
                    if (!dataTable.Columns.Contains("Name"))
                    {
                        DataColumn columnNameTag = new DataColumn("Name");
                        columnNameTag.ExtendedProperties.Add("Description", "Name of the Unit Operation");
                        columnNameTag.ExtendedProperties.Add("UOM", string.Empty);
                        dataTable.Columns.Add(columnNameTag);
                    }

                    if (!dataTable.Columns.Contains("Feeds"))
                    {
                        dataTable.Columns.Add("Feeds", typeof(string[]));
                    }

                    if (!dataTable.Columns.Contains("Products"))
                    {
                        dataTable.Columns.Add("Products", typeof(string[]));
                    }

                    // Drops the model name: "Pump1.Inlet.F" becomes "Inlet.F" and "Pump1.P"
                    // becomes "P".
                    string columnValue = parts.Length > 2 ? string.Join(".", columnNameParts) : parts[1];
                    string uomValue = string.Empty;
                    string columnDescription = string.Empty;
                    DataColumn column = new DataColumn(columnValue);

                    // tempColumnValue is the last segment without any bracketed suffix, so
                    // "z[H2O]" becomes "z"; it is the name looked up in the libx metadata.
                    int lastIndexed = columnName.LastIndexOf('.');
                    string tempColumnValue = string.Empty;

                    if (lastIndexed >= 0)
                    {
                        tempColumnValue = columnName.Substring(lastIndexed + 1);
                        if (tempColumnValue.Contains("[") && tempColumnValue.Contains("]"))
                        {
                            tempColumnValue = tempColumnValue.Split('[')[0];
                        }
                    }

                    // This branch handles a table with no rows yet; the identical block below
                    // covers a table that already has rows. Only one of them adds a given column.
                    if (dataTable.Rows.Count <= 0 && !dataTable.Columns.Contains(column.ColumnName))
                    {
                        // Once UomProperties holds entries it is searched directly; while it is
                        // empty, GetUOMForColumn loads it together with VariableTypes.xml, so
                        // later columns take this branch once that load has succeeded.
                        if (UomProperties != null && UomProperties.Count > 0)
                        {
                            var variabletypeName = UomProperties.Where(uom => uom.Parent.Equals(dataTable.TableName, StringComparison.OrdinalIgnoreCase) && uom.Name.Equals(tempColumnValue)).Select(uom => uom.Type).FirstOrDefault();
                            columnDescription = UomProperties.Where(uom => uom.Parent.Equals(dataTable.TableName, StringComparison.OrdinalIgnoreCase) && uom.Name.Equals(tempColumnValue)).Select(uom => uom.Description).FirstOrDefault();
                            // A type with no entry in variableType, or a map not yet loaded,
                            // leaves the unit empty, and then no UOM property is added.
                            if (variabletypeName != null && variableType != null && variableType.Count > 0 && variableType.TryGetValue(variabletypeName, out string variableResult))
                            {
                                uomValue = variableResult;
                            }
                        }
                        else
                        {
                            // In this branch the full columnValue is passed; GetUOMForColumn cuts
                            // it to the last segment itself, and the description stays empty.
                            string simualtionPath = ConfigUtilities.GetSimulationsFolder(exportFolderPath);
                            uomValue = GetUOMForColumn(dataTable.TableName, columnValue, simualtionPath);
                        }

                        // UOM and Description are added only when non-empty, so a schema column
                        // may lack either property.
                        if (!string.IsNullOrEmpty(uomValue))
                        {
                            column.ExtendedProperties.Add("UOM", uomValue);
                        }

                        if (!string.IsNullOrEmpty(columnDescription))
                        {
                            column.ExtendedProperties.Add("Description", columnDescription);
                        }
                        dataTable.Columns.Add(column);
                    }

                    // Create Streams columns based on the name tag
                    if (!dataTable.Columns.Contains(columnValue))
                    {
                        // GetUOM values from
                        if (UomProperties != null && UomProperties.Count > 0)
                        {
                            // Same lookup as above, reached when the type table already has rows.
                            var variabletypeName = UomProperties.Where(uom => uom.Parent.Equals(dataTable.TableName, StringComparison.OrdinalIgnoreCase) && uom.Name.Equals(tempColumnValue)).Select(uom => uom.Type).FirstOrDefault();
                            columnDescription = UomProperties.Where(uom => uom.Parent.Equals(dataTable.TableName, StringComparison.OrdinalIgnoreCase) && uom.Name.Equals(tempColumnValue)).Select(uom => uom.Description).FirstOrDefault();
                            if (variabletypeName != null && variableType != null && variableType.Count > 0 && variableType.TryGetValue(variabletypeName, out string variableResult))
                            {
                                uomValue = variableResult;
                            }
                        }
                        else
                        {
                            string simualtionPath = ConfigUtilities.GetSimulationsFolder(exportFolderPath);
                            uomValue = GetUOMForColumn(dataTable.TableName, columnValue, simualtionPath);
                        }
                        if (!string.IsNullOrEmpty(uomValue))
                        {
                            column.ExtendedProperties.Add("UOM", uomValue);
                        }

                        if (!string.IsNullOrEmpty(columnDescription))
                        {
                            column.ExtendedProperties.Add("Description", columnDescription);
                        }
                        dataTable.Columns.Add(column);
                    }
                }
                // The table is added back once after all keys; when the loop throws, the catch
                // below logs it and the removed table stays out of the dataset.
                dataSet.Tables.Add(dataTable);
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
            }
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(ConstructDataSet_ForSchema)} method completed");
        }

        /// <summary>
        /// Builds the data DataSet: one table per model type with one row per model from the named
        /// snapshot, plus stream tables written into the same ConversionContext. A non-empty
        /// FilterUOP limits models to its "Library.Type" keys and is then passed to GetUOPData.
        /// Returns E_No_Data for bad paths, E_File_Not_Found for a missing simx file and
        /// E_UnExpected_Fail after a logged exception.
        /// </summary>
        private ReturnCode GenerateSimulationDataSet(string simulationName, string SnapshotName
            , string exportFolderPath, IDictionary<string, IList<string>> FilterUOP, out DataSet dataSet)
        {
            using (LogUtilities.DiagCommunication.Measure.Block(null))
            {
                LogUtilities.LogDebug("SimCentralDataSource -> GenerateSimulationDataSet method started with SimulationName:{0}, " +
                    $"\r\n {nameof(SnapshotName)}:{{1}}",
                               simulationName, SnapshotName);

                // dataSet starts as the context's DataSet, so GetStreamData, which writes into
                // conversionContext.DataSet, fills the same object unless GetUOPData later
                // replaces dataSet.
                ConversionContext conversionContext = new ConversionContext();
                dataSet = conversionContext.DataSet;

                if (string.IsNullOrEmpty(exportFolderPath))
                {
                    LogUtilities.LogError(new Exception("Invalid export folder path"));
                    return ReturnCode.E_No_Data;
                }
                // A name flagged by ContainsFilePathSystem is refused before any path is built
                // from it.
                if (simulationName.ContainsFilePathSystem())
                {
                    LogUtilities.LogError(new Exception("Invalid simulation name"));
                    return ReturnCode.E_No_Data;
                }
                DateTime startTime = DateTime.Now;

                ReturnCode returnCode = ReturnCode.E_UnExpected_Fail;
                try
                {
                    // A null or empty snapshot name is left as is; only a non-empty one is
                    // trimmed.
                    SnapshotName = string.IsNullOrEmpty(SnapshotName) ? SnapshotName : SnapshotName.Trim();

                    //// 1. Get simx file location
                    string simxFile = GetSimxFileLocation(simulationName, exportFolderPath, out string simulationsPath);
                    if (string.IsNullOrEmpty(simxFile))
                    {
                        return ReturnCode.E_File_Not_Found;
                    }
                    XmlDocument xmlDocument = ConfigUtilities.LoadSimulationAsXmlDocument(simxFile);

                    //// 2. Extract name type values
                    Dictionary<string, string> nameTypeValues = ExtractNameTypeValues(xmlDocument, FilterUOP);

                    // 2.1. Return No Data for this case - because Bulk extension (V3.0) does by passing the EU validation 
                    if (ShouldReturnNoData(nameTypeValues, SnapshotName, simulationName))
                    {
                        returnCode = ReturnCode.E_No_Data;
                        // The out dataset is replaced by an empty one, so the caller sees no
                        // tables at all.
                        dataSet = new DataSet();
                        return returnCode;
                    }

                    //// 3. Create Data Tables for the various name & Type Name combination
                    CreateDataTablesForNameTypeValues(dataSet, nameTypeValues);

                    //// 4. Data Extraction
                    var simxReader = new SimxReader(Path.Combine(simulationsPath, simulationName), exportFolderPath);

                    //// 4.1. Connectors
                    IList<ConnectorInstanceInfo> streamsConnectionsWithUOP = simxReader.GetConnectionModels();
                    // Must run before ConstructDataSet, whose row building reads reverseFeeds and
                    // reverseProducts.
                    InitializeFeedsAndProducts(streamsConnectionsWithUOP);

                    if (!string.IsNullOrEmpty(SnapshotName))
                    {
                        // 1. Get all snapshot as a list
                        IDictionary<string, string> snapShotData = simxReader.GetSnapshotData(SnapshotName);
                        // Keys are grouped by model name ignoring case, so each model's values are
                        // found with one lookup in the loop below.
                        Dictionary<string, Dictionary<string, string>> snapShotDataGroupedByType = GroupSnapshotDataByType(snapShotData);
                        //// Simulation CSV file path
                        string simxCsvFilePath = GetSimulationVariableFileFullPath(simulationName, exportFolderPath);
                        // Null when the CSV file is missing; ConstructDataSet then takes units
                        // from the libx metadata instead.
                        var simulationUOMList = ReadSimulationCSVFile(simxCsvFilePath);
                        // Models with no values in the snapshot get no row and add no columns.
                        foreach (KeyValuePair<string, string> nameTypeValue in nameTypeValues)
                        {
                            if (snapShotDataGroupedByType.TryGetValue(nameTypeValue.Key, out var nameTypeSnapShotData))
                            {
                                // Construct the dataset
                                ConstructDataSet(exportFolderPath, nameTypeValues, nameTypeSnapShotData, dataSet, string.IsNullOrEmpty(SnapshotName), simulationUOMList);
                            }
                        }

                        //// 4.3. Streams data
                        GetStreamData(SnapshotName, exportFolderPath, simxReader, streamsConnectionsWithUOP
                            , snapShotData, conversionContext, false);

                        // GetUOPData receives the dataset after the stream tables were added to
                        // it.
                        if (FilterUOP != null && FilterUOP.Keys.Count > 0)
                        {
                            dataSet = ConfigUtilities.GetUOPData(FilterUOP, null, dataSet);
                        }

                        LogUtilities.LogInfo("Time taken in generating DataSet from SimCentral:" + (DateTime.Now - startTime).TotalSeconds.ToString("N2") + "s " + ProcessCallId);
                    }
                    // With a snapshot, success needs at least one row; without one, a table with
                    // columns is enough.
                    if (!string.IsNullOrEmpty(SnapshotName))
                    {
                        returnCode = dataSet.Tables.Cast<DataTable>().Any(x => x.Rows.Count > 0) ? ReturnCode.E_Success : ReturnCode.E_No_Data;
                    }
                    else
                    {
                        returnCode = dataSet.Tables.Cast<DataTable>().Any(x => x.Rows.Count > 0 || x.Columns.Count > 0) ? ReturnCode.E_Success : ReturnCode.E_No_Data;
                    }
                }
                catch (Exception ex)
                {
                    // The out dataset keeps whatever was built before the exception, and the code
                    // stays E_UnExpected_Fail.
                    LogUtilities.LogError(ex);
                }
                LogUtilities.LogDebug("SimCentralDataSource -> GenerateSimulationDataSet method completed with returnCode:{0}", returnCode);
                return returnCode;
            }
        }

        /// <summary>
        /// Gets the location of the simulation file
        /// </summary>
        /// <param name="simulationName">Capture the name of the simulation</param>
        /// <param name="exportFolderPath">Capture the export folder path</param>
        /// <param name="simulationsPath">Gets the simulations folder</param>
        /// <returns>Returns the simulation file path, or null when the file is missing</returns>
        private string GetSimxFileLocation(string simulationName, string exportFolderPath, out string simulationsPath)
        {
            simulationsPath = ConfigUtilities.GetSimulationsFolder(exportFolderPath);

            // Stays empty when the simulations folder is missing, which callers treat the same as
            // a missing file.
            var simxFileLoaction = string.Empty;
            LogUtilities.LogDebug("SimCentralDataSource -> GetSimxFileLocation method" + $" {nameof(simulationsPath)}:{{0}}", simulationsPath);
            if (!string.IsNullOrEmpty(simulationsPath) && Directory.Exists(simulationsPath))
            {
                // "Plant" becomes "Plant.simx"; a name that already has any extension, such as
                // "Plant.simx", is kept after trimming.
                string simulationFileName = string.IsNullOrEmpty(Path.GetExtension(simulationName)) ? simulationName.Trim() + ".simx" : simulationName.Trim();
                simxFileLoaction = Path.Combine(simulationsPath, simulationFileName);
                LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(GetSimxFileLocation)} method" + $" {nameof(simxFileLoaction)}:{{0}}", simxFileLoaction);
                if (!(File.Exists(simxFileLoaction)))
                {
                    LogUtilities.LogInfo("Unable to Retrieve Data: File(s) '{0}' not found at configured location. Make sure the file(s) '{0}' are available at the configured location and try again.", simxFileLoaction);
                    // Null, unlike the empty string returned when the folder is missing; callers
                    // test both with IsNullOrEmpty.
                    return null;
                }
            }
            return simxFileLoaction;
        }

        /// <summary>
        /// Maps each model Name to "Library.Type" like the other overload, but when filterUOP has
        /// keys only models whose "Library.Type" equals a key, trimmed and ignoring case, are kept;
        /// the key " process.pump " keeps a model of library "Process" and type "Pump".
        /// </summary>
        private Dictionary<string, string> ExtractNameTypeValues(XmlDocument xmlDocument, IDictionary<string, IList<string>> filterUOP)
        {
            Dictionary<string, string> nameTypeValues = new Dictionary<string, string>();

            //// Extract name type values
            XmlNodeList simulationModels = GetModelsFromSimulation(xmlDocument);
            foreach (XmlNode node in simulationModels)
            {
                XmlNodeList modelDetailsNode = node.ChildNodes;
                foreach (XmlNode modelDetails in modelDetailsNode)
                {
                    XmlNodeList childNodes = modelDetails.ChildNodes;
                    string tempName = string.Empty;
                    string tempNameType = string.Empty;
                    string libraryName = string.Empty;
                    // The loop body reads from modelDetails rather than childNode, so every pass
                    // yields the same values; a model element with no child nodes keeps empty
                    // values and is skipped.
                    foreach (XmlNode childNode in childNodes)
                    {
                        tempName = ConfigUtilities.GetXmlNodeValue(modelDetails, "Name");
                        tempNameType = ConfigUtilities.GetXmlNodeValue(modelDetails, "Type");
                        libraryName = ConfigUtilities.GetXmlNodeValue(modelDetails, "Library");
                    }

                    if (!string.IsNullOrEmpty(tempName))
                    {
                        if (filterUOP == null || filterUOP.Count <= 0)
                        {
                            // Clearing an empty filter only changes this local parameter.
                            filterUOP = null;
                            if (!nameTypeValues.ContainsKey(tempName))
                            {
                                nameTypeValues.Add(tempName, libraryName + "." + tempNameType);
                            }
                        }
                        else
                        {
                            // A model is added at most once even when several keys match it.
                            foreach (string key in filterUOP.Keys)
                            {
                                if ((libraryName + "." + tempNameType).Equals(key.Trim(), StringComparison.OrdinalIgnoreCase) && (!nameTypeValues.ContainsKey(tempName)))
                                {
                                    nameTypeValues.Add(tempName, libraryName + "." + tempNameType);
                                }
                            }
                        }
                    }
                }
            }
            return nameTypeValues;
        }

        /// <summary>
        /// Extract the Models data from the Simulation Xml document
        /// </summary>
        private static XmlNodeList GetModelsFromSimulation(XmlDocument xmlDocument)
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
            // The "sc" prefix is bound to the root element's namespace, so the path below matches
            // elements in whatever namespace the file's root declares.
            namespaceManager.AddNamespace("sc", xmlDocument.DocumentElement.NamespaceURI);
            // Returns every Models element under Simulation and FlowSheet; each child of those
            // elements describes one model.
            XmlNodeList simulationModels = xmlDocument.SelectNodes("//sc:Simulation/sc:FlowSheet/sc:Models", namespaceManager);

            return simulationModels;
        }

        /// <summary>
        /// True only when there are no models, both names are null or empty, and the method one
        /// frame up the call stack is named GetSchema.
        /// </summary>
        private static bool ShouldReturnNoData(Dictionary<string, string> nameTypeValues, string snapshotName, string simulationName)
        {
            return nameTypeValues != null && nameTypeValues.Count <= 0 && string.IsNullOrEmpty(snapshotName) && string.IsNullOrEmpty(simulationName) &&
                new StackTrace().GetFrame(1).GetMethod().Name.Equals("GetSchema", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Creates one empty table per distinct "Library.Type" value, so models of the same type
        /// share a table; ConstructDataSet adds columns later.
        /// </summary>
        private static void CreateDataTablesForNameTypeValues(DataSet dataSet, Dictionary<string, string> nameTypeValues)
        {
            foreach (KeyValuePair<string, string> names in nameTypeValues)
            {
                if (!dataSet.Tables.Contains(names.Value) && !string.IsNullOrEmpty(names.Value) && !string.IsNullOrWhiteSpace(names.Value))
                {
                    DataTable dataTble = new DataTable(names.Value);
                    dataSet.Tables.Add(dataTble);
                }
            }
        }

        private void InitializeFeedsAndProducts(IList<ConnectorInstanceInfo> streamsConnectionsWithUOP)
        {
            // The maps are rebuilt on every call, so Feeds and Products follow the simulation
            // being read.
            {
                feeds = new Dictionary<string, string>();
                reverseFeeds = new Dictionary<string, List<string>>();

                products = new Dictionary<string, string>();
                reverseProducts = new Dictionary<string, List<string>>();

                foreach (var connectorInstance in streamsConnectionsWithUOP)
                {
                    {
                        // construct a dictionary instance name to destination uop name
                        var connectorInstanceName = connectorInstance.InstanceName;
                        // The model is the text before the first dot of the port, so ToPort
                        // "Tank1.In" gives "Tank1"; a port without a dot is used whole.
                        var destinationUOP = connectorInstance.ToPort.Split('.')[0];
                        // A repeated instance name overwrites the forward entry but is appended
                        // again to the reverse list.
                        feeds[connectorInstanceName] = destinationUOP;
            
                        // construct the reverse dictionary - destination UOP name to list of instance names
                        if (!reverseFeeds.TryGetValue(destinationUOP, out var connectorInstanceNames))
                        {
                            // For connector "S1" from "Pump1.Out" to "Tank1.In",
                            // reverseFeeds["Tank1"] and reverseProducts["Pump1"] both end up
                            // holding "S1".
                            reverseFeeds[destinationUOP] = connectorInstanceNames = new List<string>();
                        }
                        connectorInstanceNames.Add(connectorInstanceName);

                        // construct a dictionary instance name to source uop name
                        var sourceUOP = connectorInstance.FromPort.Split('.')[0];
                        products[connectorInstanceName] = sourceUOP;
          
                        // construct the reverse dictionary - source UOP name to list of instance names
                        if (!reverseProducts.TryGetValue(sourceUOP, out connectorInstanceNames))
                        {
                            reverseProducts[sourceUOP] = connectorInstanceNames = new List<string>();
                        }
                        connectorInstanceNames.Add(connectorInstanceName);

                    }
                }
            }
        }

        private static Dictionary<string, Dictionary<string, string>> GroupSnapshotDataByType(IDictionary<string, string> snapShotData)
        {
            // Outer and inner maps ignore case, so "Pump1.P" and "pump1.T" fall into one group
            // keyed by the spelling seen first, and a later key differing only in case overwrites
            // the earlier value.
            var snapShotDataGroupedByType = new Dictionary<string, Dictionary<string, string>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var kvp in snapShotData)
            {
                // The group key is the text before the first dot, the same model name used by
                // nameTypeValues.
                var type = kvp.Key.Split('.')[0];

                if (!snapShotDataGroupedByType.TryGetValue(type, out var snapShotDataForType))
                {
                    snapShotDataGroupedByType[type] = snapShotDataForType = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                }
                snapShotDataForType[kvp.Key] = kvp.Value;
            }

            return snapShotDataGroupedByType;
        }

        /// <summary>
        /// Get Simulation Variable file path <filename>.Variables.csv  file
        /// </summary>
        private static string GetSimulationVariableFileFullPath(string simulationName, string exportFolderPath)
        {
            // "Plant.simx" gives "Plant.Variables.csv" in the simulations folder.
            string fileName = $"{Path.GetFileNameWithoutExtension(simulationName)}.Variables.csv";
            string simulationsPath = ConfigUtilities.GetSimulationsFolder(exportFolderPath);
            return Path.Combine(simulationsPath, fileName);
        }

        /// <summary>
        /// Get the stream data 
        /// </summary>
        /// <param name="snapshotName">Capture the snap shot name</param>
        /// <param name="exportFolderPath">Capture the export folder path</param>
        /// <param name="simxReader">Capture the simx reader</param>
        /// <param name="connectionModelList">Capture the connection model list</param>
        /// <param name="snapShotData">Capture the snapshot data</param>
        /// <param name="conversionContext">Capture the conversion context</param>
        /// <param name="Schema">Capture the schema</param>
        private void GetStreamData(string snapshotName, string exportFolderPath, SimxReader simxReader,
            IList<ConnectorInstanceInfo> connectionModelList, IDictionary<string, string> snapShotData, ConversionContext conversionContext, bool Schema)
        {
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(GetStreamData)} method started with" + $" {nameof(snapshotName)}:{{0}}", snapshotName);

            DateTime startTime = DateTime.Now;
            LogUtilities.LogInfo("Start reading the Streams data");

            // Removes any earlier "Process.Stream" table from the shared dataset before the writer
            // adds stream tables.
            if (conversionContext.DataSet.Tables.Contains("Process.Stream"))
            {
                conversionContext.DataSet.Tables.Remove("Process.Stream");
            }

            LibrariesDefinition libs = new LibrariesDefinition();

            string exportSimulationsFolder = ConfigUtilities.GetSimulationsFolder(exportFolderPath);
            string exportLibrariesFolder = ConfigUtilities.GetLibXFolderLocation(exportSimulationsFolder);
            LogUtilities.LogDebug("SimCentralDataSource -> GetStreamData method librariesFolder:{0}", exportLibrariesFolder);

            if (exportLibrariesFolder.Contains("%LOCALAPPDATA%"))
            {
                exportLibrariesFolder = exportLibrariesFolder.Replace("%LOCALAPPDATA%", Environment.GetEnvironmentVariable("LOCALAPPDATA"));
            }

            // Falls back to the fixed folder under LOCALAPPDATA without a second existence check,
            // as in GetStreamData_Schema.
            if (!Directory.Exists(exportLibrariesFolder))
            {
                exportLibrariesFolder = Path.Combine(Environment.GetEnvironmentVariable("LOCALAPPDATA"), "ZaldeLin\\SimCentral\\Data\\Library");
            }

            LibXReader libReader = new LibXReader(exportLibrariesFolder);

            // The summary receives the connection list and snapshot values
            // GenerateSimulationDataSet already read.
            SimulationStreamSummary summary = new SimulationStreamSummary(libs, simxReader, libReader, snapshotName)
            {
                // Added this method to rebuild the streamConnection model list and Export operation data
                connectionModelList = connectionModelList,
                snapshotData = snapShotData
            };

            // Must run before the writer reads the summary.
            summary.GenerateStreamSummary();

            StreamSummaryWriter summaryWirter = new StreamSummaryWriter();
            // Writes the stream data into conversionContext.DataSet, the same DataSet
            // GenerateSimulationDataSet started with.
            summaryWirter.GetStreamsData_New(summary, conversionContext);
            LogUtilities.LogInfo("Time taken in reading Streams data:" + (DateTime.Now - startTime).TotalSeconds.ToString("N2") + "s " + ProcessCallId);
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(GetStreamData)} method completed");
        }

        /// <summary>
        /// Construct the Model Data into a Data set
        /// </summary>
        private void ConstructDataSet(string exportFolderPath, IDictionary<string, string> nameTypeValues,
            IDictionary<string, string> result, DataSet dataSet, bool schema, IDictionary<string, string> simulationsUOMList)
        {
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(ConstructDataSet)} method started with {nameof(schema)}:{{0}}", schema);

            try
            {
                // Construct Data Set For Simx type
                DataTable dataTable = null;

                // result holds only this model's keys; each becomes a column of the model's type
                // table if absent, and the values then form one row.
                foreach (string columnName in result.Keys)
                {
                    string[] parts = columnName.Split('.');

                    // To Get UOM and Description from USW file need to remove types in name
                    string typeKey = nameTypeValues[parts[0]];
                    // The type table made earlier by CreateDataTablesForNameTypeValues is used in
                    // place; unlike the schema path it is not removed and re-added.
                    if (dataSet.Tables.Contains(typeKey))
                    {
                        dataTable = dataSet.Tables[typeKey];
                    }

                    // Name, Feeds and Products are added together the first time a table is used,
                    // so these three always come first.
                    if (!dataTable.Columns.Contains("Name"))
                    {
                        DataColumn column = new DataColumn("Name");
                        column.ExtendedProperties.Add("Description", "Name of the Unit Operation");
                        column.ExtendedProperties.Add("UOM", string.Empty);
                        dataTable.Columns.Add(column);
                        dataTable.Columns.Add("Feeds", typeof(string[]));
                        dataTable.Columns.Add("Products", typeof(string[]));
                    }

                    // Everything after the model name: "Pump1.Inlet.F" gives column "Inlet.F".
                    string columnValue = string.Join(".", parts.Skip(1));
                    string uomValue = string.Empty;
                    string columnDescription = string.Empty;
                    DataColumn column1 = new DataColumn(columnValue);

                    // columnName can  have : as delimeter for data type
                    // also it can have next type as well i.e. stream1[streamType]
                    int lastIndexed = columnName.LastIndexOf('.');
                    string tempColumnValue = string.Empty;
                    if (lastIndexed >= 0)
                    {
                        tempColumnValue = columnName.Substring(lastIndexed + 1);
                        if (tempColumnValue.Contains("[") && tempColumnValue.Contains("]"))
                        {
                            tempColumnValue = tempColumnValue.Split('[')[0];
                        }
                    }

                    // Since all the model data is a scalar value we don't have to deal with a case of extracting
                    // First row values or deal with custom JObject types
                    if (!dataTable.Columns.Contains(column1.ColumnName))
                    {
                        // The CSV, when present, decides units, and the libx metadata is used only
                        // when it is missing or empty. Columns are added once per table, so the
                        // first model of a type fixes each column's unit and description.
                        if (simulationsUOMList == null || simulationsUOMList.Count == 0)
                        {
                            if ((uomProperties_New != null) && uomProperties_New.Count > 0)
                            {
                                // Metadata is looked up by "Table:Column", such as
                                // "Process.Pump:F"; the unit is the InternalUnit of that entry's
                                // type.
                                if (uomProperties_New.TryGetValue(dataTable.TableName + ":" + tempColumnValue, out UOMProperties type)
                                && type.Type != null && variableType.TryGetValue(type.Type, out string resultType))
                                {
                                    uomValue = resultType;
                                }

                                if (uomProperties_New.TryGetValue(dataTable.TableName + ":" + tempColumnValue, out UOMProperties description))
                                {
                                    columnDescription = description.Description;
                                }
                            }
                            else
                            {
                                // Reached while uomProperties_New is empty; GetUOMForColumn_New
                                // loads it and VariableTypes.xml, and the description is then read
                                // from the freshly loaded index.
                                var simulationPath = ConfigUtilities.GetSimulationsFolder(exportFolderPath);
                                uomValue = GetUOMForColumn_New(dataTable.TableName, tempColumnValue, simulationPath);
                                if (uomProperties_New.TryGetValue(dataTable.TableName + ":" + tempColumnValue, out UOMProperties type))
                                {
                                    columnDescription = type.Description;
                                }
                            }
                        }
                        else
                        {
                            // The full key is looked up in the CSV first, then the last segment in
                            // the port defaults: "Tank1.Inlet.P" absent from the CSV gets "kPa".
                            // No description is set on this path.
                            uomValue = simulationsUOMList.ContainsKey(columnName) ? simulationsUOMList[columnName] : this.portVariablesUOM.ContainsKey(tempColumnValue) ?
                                portVariablesUOM[tempColumnValue] : string.Empty;
                        }

                        if (!string.IsNullOrEmpty(uomValue))
                        {
                            column1.ExtendedProperties.Add("UOM", uomValue);
                        }

                        if (!string.IsNullOrEmpty(columnDescription))
                        {
                            column1.ExtendedProperties.Add("Description", columnDescription);
                        }

                        dataTable.Columns.Add(column1);
                    }
                }

                LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(ConstructDataSet)} method started with {nameof(schema)}:{{0}}, " + "\r\n dataTable.HasErrors:{1}", schema, dataTable?.HasErrors);
                // A row is built only when schema is false and the table reports no row errors.
                if (!schema && !dataTable.HasErrors)
                {
                    ConstructData_New(result, dataSet, dataTable);
                }

                // The table normally already belongs to the dataset; this adds it only when it
                // does not.
                if (!dataSet.Tables.Contains(dataTable.TableName))
                {
                    dataSet.Tables.Add(dataTable);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and this model is left without a row.
                LogUtilities.LogError(ex);
            }
        }

        /// <summary>
        /// Get the UOM for the given column from variableType_New
        /// </summary>
        /// <param name="UOPName">The name of the UOP Name</param>
        /// <param name="columnName">Sent column name to fetch the UOM value</param>
        /// <param name="serverPath">Passing the server path to move the UOM value</param>
        /// <returns>Return the UOM value</returns>
        private static string GetUOMForColumn_New(string UOPName, string columnName, string serverPath)
        {
            LogUtilities.LogDebug("SimCentralDataSource -> GetUOMforColumn_New method started with UOPName:{0}, " + $"\r\n {nameof(columnName)}:{{1}}, " +
                $"{nameof(serverPath)}:{{2}}", UOPName, columnName, serverPath);

            string UOMValue = string.Empty;
            try
            {
                // VariableTypes.xml is read only while the static map is empty, so once loaded it
                // is reused for the rest of the process.
                if (variableType == null || variableType.Count <= 0)
                {
                    string librariesFolder = ConfigUtilities.GetLibXFolderLocation(serverPath);
                    string variableTypeXMLFile = Path.Combine(librariesFolder, "VariableTypes.xml");
                    LogUtilities.LogDebug("SimCentralDataSource -> GetUOMforColumn_New method variableTypeXML:{0}", variableTypeXMLFile);
                    // When the file is not in the libraries folder, the simulations folder is
                    // tried instead; if that folder is missing this throws
                    // DirectoryNotFoundException, which the catch below turns into an empty unit.
                    if (string.IsNullOrEmpty(variableTypeXMLFile) || !(File.Exists(variableTypeXMLFile)))
                    {
                        librariesFolder = ConfigUtilities.GetSimulationsFolder(serverPath);
                        variableTypeXMLFile = Path.Combine(librariesFolder, "VariableTypes.xml");
                        if (string.IsNullOrEmpty(librariesFolder) || !Directory.Exists(librariesFolder))
                        {
                            throw new DirectoryNotFoundException("SimCentral product is not installed properly or Integration Service is not running with Service account");
                        }
                    }

                    if (!File.Exists(variableTypeXMLFile))
                    {
                        throw new FileNotFoundException($"{variableTypeXMLFile} file not found in {librariesFolder} location ");
                    }
                    XDocument xDocument = XDocument.Load(variableTypeXMLFile);

                    variableType = xDocument.Descendants("VariableType").Select(variable => new { variable, displaName = variable.Element("DisplayName") })
                        .Where(e => e.displaName != null).Select(e => new { e, internalUnits = e.variable.Element("InternalUnit") }).
                        Where(e => e.internalUnits != null).Select(e => new { InternalUnit = e.internalUnits.Value, DisplayName = e.e.displaName.Value }).ToDictionary(value => value.DisplayName, key => key.InternalUnit);
                }


                // The libx index is likewise loaded only while it is empty.
                if (uomProperties_New != null && uomProperties_New.Keys.Count <= 0)
                {
                    string librariesFolderPath = ConfigUtilities.GetLibXFolderLocation(serverPath);
                    LogUtilities.LogDebug("SimCentralDataSource -> GetUOMforColumn_New method serverPath:{0}", librariesFolderPath);
                    if (librariesFolderPath.Contains("%LOCALAPPDATA%"))
                    {
                        librariesFolderPath = librariesFolderPath.Replace("%LOCALAPPDATA%", Environment.GetEnvironmentVariable("LOCALAPPDATA"));
                    }

                    string librariesFolderUOP = librariesFolderPath;

                    if (string.IsNullOrEmpty(librariesFolderUOP) || !Directory.Exists(librariesFolderUOP))
                    {
                        return string.Empty;
                    }

                    XmlDocument xmlDocumentLibX = new XmlDocument();
                    // Reads *.libx files from the top folder only.
                    FeedUOMProperties_New(librariesFolderUOP, xmlDocumentLibX);
                }


                // Checks string contains '.' or not 
                int lastIndexed = columnName.LastIndexOf('.');
                if (lastIndexed >= 0)
                {
                    columnName = columnName.Substring(lastIndexed + 1);
                }

                // The key joins table and column as "Table:Column"; no matching entry or unknown
                // type leaves the unit empty.
                if (uomProperties_New.TryGetValue(UOPName + ":" + columnName, out UOMProperties parameterType)
                    && variableType.TryGetValue(parameterType.Type, out string variableResult))
                {
                    UOMValue = variableResult;
                }

            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
            }
            LogUtilities.LogDebug("SimCentralDataSource -> GetUOMforColumn_New method completed with UOM:{0}", UOMValue);

            return UOMValue;
        }

        /// <summary>
        /// Read the UOP values from all libx files available in the simulation folder and fill it in UOMProperties_New
        /// </summary>
        /// <param name="simulationUOPPath">Sent path to read the simulation libx files</param>
        /// <param name="document">Pass the document to , write the xml in string format</param>
        private static void FeedUOMProperties_New(string simulationUOPPath, XmlDocument document)
        {
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(FeedUOMProperties_New)} method started with" + $" { nameof(simulationUOPPath)}:{{0}}", simulationUOPPath);
            // Top folder only, unlike FeedUOMProperties, which also searches subfolders.
            var libraryFiles = Directory.GetFiles(simulationUOPPath, "*.libx");

            foreach (var libraryFile in libraryFiles)
            {
                var sampleXML = GetLibXToXMLDocument(libraryFile, document);
                if (!string.IsNullOrEmpty(sampleXML))
                {
                    string libName = libraryFile != null ? Path.GetFileNameWithoutExtension(libraryFile) : string.Empty;
                    XDocument xDocumentLibX = XDocument.Parse(sampleXML);

                    // Extract Parameter element
                    ProcessLibXParameters_New(xDocumentLibX, libName);

                    // Extract Variable element
                    ProcessLibXVariables_New(xDocumentLibX, libName);
                }
            }
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(FeedUOMProperties_New)} method completed");
        }

        private static void ProcessLibXParameters(XDocument xDocumentLibX, string libraryName)
        {
            // Parameters and variables go into the same list; an entry is appended only when
            // List.Contains finds no equal one, so duplicates are judged by the equality of
            // UOMProperties.
            List<UOMProperties> parameters = ConfigUtilities.ExtractElementsFromLibX(xDocumentLibX, libraryName, "Parameter");
            foreach (var uopParameter in parameters)
            {
                if (!SimCentralDataSource.UomProperties.Contains(uopParameter))
                {
                    SimCentralDataSource.UomProperties.Add(uopParameter);
                }
            }
        }

        private static void ProcessLibXVariables(XDocument xDocumentLibX, string libraryName)
        {
            List<UOMProperties> variables = ConfigUtilities.ExtractElementsFromLibX(xDocumentLibX, libraryName, "Variable");
            foreach (var uopVariable in variables)
            {
                if (!SimCentralDataSource.UomProperties.Contains(uopVariable))
                {
                    SimCentralDataSource.UomProperties.Add(uopVariable);
                }
            }
        }

        private static void ProcessLibXParameters_New(XDocument xDocumentLibX, string libraryName)
        {
            List<UOMProperties> parameters = ConfigUtilities.ExtractElementsFromLibX(xDocumentLibX, libraryName, "Parameter");
            foreach (var uopParameter in parameters)
            {
                // Joins Parent and Name with ':', as in "Pump:P". The first entry for a key is
                // kept, and since parameters are read before variables for each file, a parameter
                // wins over a variable of the same name in that file.
                var key = uopParameter.Parent + ":" + uopParameter.Name;
                if (!uomProperties_New.ContainsKey(key))
                {
                    uomProperties_New[key] = uopParameter;
                }
            }
        }

        private static void ProcessLibXVariables_New(XDocument xDocumentLibX, string libraryName)
        {
            List<UOMProperties> variables = ConfigUtilities.ExtractElementsFromLibX(xDocumentLibX, libraryName, "Variable");
            foreach (var uopVariable in variables)
            {
                var key = uopVariable.Parent + ":" + uopVariable.Name;
                if (!uomProperties_New.ContainsKey(key))
                {
                    uomProperties_New[key] = uopVariable;
                }
            }
        }

        /// <summary>
        /// Get the XML data in Libx format to XmlDocument .
        /// </summary>
        /// <param name="libraryFile">Gets the library file</param>
        /// <param name="document">write to XmlDocument as string format bt passing the LibX file</param>
        /// <returns>returns the sample xml as string format</returns>
        private static string GetLibXToXMLDocument(string libraryFile, XmlDocument document)
        {
            LogUtilities.LogDebug("SimCentralDataSource -> GetLibxtoXMLDocument method started with library file:{0}", libraryFile);

            // Only the file name is checked, so a folder name containing "Flui" does not cause a
            // skip.
            var currentfileName = Path.GetFileName(libraryFile);

            // The Flui library file is skipped
            if (currentfileName != null && currentfileName.Contains("Flui"))
            {
                return string.Empty;
            }

            // The shared document is reloaded from this file, replacing any earlier content.
            document.Load(libraryFile);
            StringBuilder charBuilder = new StringBuilder();
            // builder starts with "xmln" so that once the 's' completing "xmlns" is appended
            // below, it holds the full text from "xmlns" up to the first '>' after it.
            StringBuilder builder = new StringBuilder("xmln");

            string XmlInString = document.InnerXml;
            // Trace: for InnerXml beginning <Lib xmlns="urn:a"><Item/>, characters are appended
            // from that 's' onward until the '>' closing the root tag, leaving builder as
            // xmlns="urn:a">.
            for (int i = 0; i < XmlInString.Length; i++)
            {
                char currentChar = XmlInString[i];
                charBuilder.Append(currentChar);

                // Collect the namespace declaration once "xmlns" has been read
                if (charBuilder.ToString().Contains("xmlns"))
                {
                    builder.Append(currentChar);

                    // Stop at the end of the root element tag
                    if (currentChar == '>')
                    {
                        break;
                    }
                }
            }

            // Replacing that text with ">" turns <Lib xmlns="urn:a"> into <Lib >; any attributes
            // after the declaration in the root tag go with it, and every other identical
            // occurrence in the document is replaced too.
            var sampleXML = document.InnerXml.Replace(builder.ToString(), ">");
            if (sampleXML.Contains("info:"))
            {
                // Remove the undeclared "info:" prefix
                sampleXML = sampleXML.Replace("info:", "");
            }
            LogUtilities.LogDebug("SimCentralDataSource -> GetLibxtoXMLDocument method completed with sampleXML:{0}", sampleXML);
            return sampleXML;
        }

        /// <summary>
        /// Adds the rowdata to dataset and datatable
        /// </summary>
        /// <param name="rowData">Capture the dataset</param>
        /// <param name="dataSet">Capture dataset</param>
        /// <param name="dataTable">Capture datatable</param>
        private void ConstructData_New(IDictionary<string, string> rowData, DataSet dataSet, System.Data.DataTable dataTable)
        {
            LogUtilities.LogDebug("SimCentralDataSource -> ConstructData_New method started with dataTable.TableName:{0}", dataTable?.TableName);

            // A one-element array holding an empty string fills Feeds or Products for a model with
            // no connections, so those cells are never left DBNull.
            string[] dummyArrayValue = new string[] { string.Empty };
            if (dataTable != null && !string.IsNullOrEmpty(dataTable.TableName))
            {
                DataRow dataRow = dataTable.NewRow();
                foreach (KeyValuePair<string, string> rows in rowData)
                {
                    string[] keys = rows.Key.Split('.');

                    // Feeds, Products and Name are set from the first key only, since all keys in
                    // rowData belong to one model. The reverse maps are case-sensitive and are
                    // searched with the model name as spelled in the snapshot.
                    if (dataRow["Feeds"] == DBNull.Value)
                    {
                        // With connector "S1" ending at "Tank1", the row for Tank1 gets Feeds
                        // ["S1"].
                        dataRow["Feeds"] = reverseFeeds.TryGetValue(keys[0], out var value) ? value.ToArray() : dummyArrayValue;
                    }

                    if (dataRow["Products"] == DBNull.Value)
                    {
                        dataRow["Products"] = reverseProducts.TryGetValue(keys[0], out var value) ? value.ToArray() : dummyArrayValue;
                    }

                    if (dataRow["Name"] == DBNull.Value)
                    {
                        dataRow["Name"] = keys[0];
                    }

                    // "Tank1.Inlet.P" fills column "Inlet.P"; values whose column does not exist
                    // are dropped.
                    string keyData = string.Join(".", keys.Skip(1));

                    if (dataTable.Columns.Contains(keyData))
                    {
                        dataRow[keyData] = rows.Value;
                    }
                }
                // Exactly one row per call, that is, one row per model.
                dataTable.Rows.Add(dataRow);
            }
            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(ConstructData_New)} method completed");
        }

        /// <summary>
        /// Read the CSV file and add it to the dictionary
        /// </summary>
        /// <param name="filePath">Sent CSV file path</param>
        /// <returns>returns Dictionary of name.UOM and UOM value</returns>
        private Dictionary<string, string> ReadSimulationCSVFile(string filePath)
        {
            var rows = new Dictionary<string, string>();
            try
            {
                using (StreamReader file = new StreamReader(filePath))
                {
                    while (!file.EndOfStream)
                    {
                        // Read the line and split it into columns
                        string line = file.ReadLine();
                        // Each line is split on commas with no quote handling; the first field is
                        // the full variable key and the fourth its unit, so "Tank1.P,a,b,kPa" maps
                        // "Tank1.P" to "kPa".
                        string[] columns = line.Split(',');

                        // Add data type if rows not contains it
                        if ((rows != null) && (!rows.ContainsKey(columns[0])))
                        {
                            // The first line for a key wins; later lines with the same key are
                            // ignored.
                            rows.Add(columns[0], columns[3]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing file returns null. Any other error is logged and the entries read
                // before it are returned; a line with fewer than four fields ends the read at that
                // line.
                if (ex.GetType().Name.Equals("FileNotFoundException"))
                {
                    return null;
                }
                LogUtilities.LogError(ex);
            }
            return rows;
        }

        /// <summary>
        /// Check if the SVG is generated
        /// </summary>
        private bool IsSVGGenerated(string simulationName, string exportFolderPath)
        {
            LogUtilities.LogDebug("SimCentralDataSource -> IsSVGGenerated method started with" + $" {nameof(simulationName)}:{{0}}", simulationName);

            string svgPath = ConfigUtilities.GetSVGOutputFolder(exportFolderPath);
            // A name or folder flagged by ContainsFilePathSystem counts as not generated, and
            // GetTableData then calls GenerateSVG.
            if (simulationName.ContainsFilePathSystem())
            {
                LogUtilities.LogError(new Exception("Simulation file has special character like ../../"));
                return false;
            }

            if (svgPath.ContainsFilePathSystem())
            {
                LogUtilities.LogError(new Exception("svgOutPut Folder has special character like ../../"));
                return false;
            }
            string simPath = ConfigUtilities.GetSimulationsFolder(exportFolderPath);
            // Same extension rule as GetSimxFileLocation: "Plant" becomes "Plant.simx".
            string simulationFile = Path.Combine(simPath, string.IsNullOrEmpty(Path.GetExtension(simulationName)) ? simulationName + ".simx" : simulationName);

            // Path.ChangeExtension gives "Plant.svg" for "Plant" or "Plant.simx", the same name
            // GetSVGDataSet reads.
            string svgFile = Path.Combine(svgPath, Path.ChangeExtension(simulationName, "svg"));

            LogUtilities.LogDebug($"{nameof(SimCentralDataSource)} -> {nameof(IsSVGGenerated)} method "+$"{nameof(simulationFile)}:{{0}} ," + $"\r\n {nameof(svgFile)}:{{1}}", simulationFile, svgFile);

            if (!File.Exists(svgFile))
            {
                return false;
            }

            // FileInfo for a missing simulation file reports the earliest possible file time, so
            // an existing SVG then counts as current.
            FileInfo simx = new FileInfo(simulationFile);
            FileInfo svg = new FileInfo(svgFile);

            // Check version: Date/time check to see if the file on the file-system is updated to current
            return svg.LastWriteTime >= simx.LastWriteTime;
        }
    }
}
