using MELNOVO.IntegrationService.DataAPI.SDK;
using MELNOVO.IntegrationService.DataAPI.SDK.Models;
using MELNOVO.IntegrationService.DataAPI.SDK.Models.SimulationData;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Resources;
using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Client.ObveRo.Builder;
using SimCentral.Client.ObveRo.Model;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Client.ObveRo.Service
{
    /// <summary>
    /// Export simulation data to melnovo to support ATO and digital twin scenario 
    /// </summary>
    [Export(typeof(IMelnovoIntegrationWriter))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MelnovoIntegrationWriter : IMelnovoIntegrationWriter
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IMelnovoAddinPreferences addinPreferences;
        private readonly ISystemEnvironment systemEnvironment;
        private readonly IMelnovoConnectionManager connectionManager;
        private readonly ISimCentralDataSource simCentralDataSource;

        /// <summary>
        /// Folder path where the data will be exported.
        /// </summary>
        private string exportFolderPath;

        /// <summary>
        /// Lets only one Notify call use the export folder path at a time.
        /// </summary>
        private readonly SemaphoreSlim notifyLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Initializes a new instance of the <see cref="MelnovoIntegrationWriter"/> class.
        /// </summary>
        /// <param name="clientDataModel"> Holds the data model for the client. </param>
        /// <param name="addinPreferences"> Preferences that are stored for the melnovo addin. </param>
        /// <param name="systemEnvironment"> Helper object that manages the file systems access. </param>
        /// <param name="connectionManager"> Manages the melnovo service connections. </param>
        /// <param name="simCentralDataSource"> Melnovo SimCentral Data Source that manages data communication. </param>
        [ImportingConstructor]
        public MelnovoIntegrationWriter(
            IClientDataModel clientDataModel,
            IMelnovoAddinPreferences addinPreferences,
            ISystemEnvironment systemEnvironment,
            IMelnovoConnectionManager connectionManager,
            ISimCentralDataSource simCentralDataSource)
        {
            this.clientDataModel = clientDataModel;
            this.addinPreferences = addinPreferences;
            this.systemEnvironment = systemEnvironment;
            this.connectionManager = connectionManager;
            this.simCentralDataSource = simCentralDataSource;
        }

        /// <summary>
        /// Sends a formatted json out on a publish to subscribe protocol to the melnovo data services. 
        /// </summary>
        /// <param name="simulation"> The simulation to export. </param>
        /// <param name="snapshot"> The snapshot whose data is exported. </param>
        /// <returns> A string containing any final output. </returns>
        public async Task<string> Notify(ISimulation simulation, ISnapshot snapshot)
        {
            // Every call gets its own random folder. Because the instance is Shared, the path is
            // held in a field, so Notify calls run one at a time and never overwrite each other's
            // folder path.
            await this.notifyLock.WaitAsync().ConfigureAwait(false);
            try
            {
                this.exportFolderPath = this.CreateRandomTempFolder();
                await this.ExportAllFiles(simulation).ConfigureAwait(false);

                var (returnCode, dataTable, schemaDataSet, SVGDataSet, fileName) = await this.GenerateData(simulation, snapshot).ConfigureAwait(false);
                if (returnCode != ReturnCode.E_Success)
                {
                    // A failed data, schema or SVG read returns the code's name and posts nothing.
                    // An empty string means success.
                    return returnCode.ToString();
                }

                await this.CompleteNotification(simulation, snapshot.Name, snapshot.Description, dataTable, schemaDataSet, SVGDataSet, fileName).ConfigureAwait(false);
            }
            finally
            {
                // Runs even when export, generation or posting throws, so the folder is removed
                // unless preferences ask to keep it.
                this.DeleteExportFolderIfRequired();
                this.notifyLock.Release();
            }

            return string.Empty;
        }

        /// <summary>
        /// The folder is kept when WriteToTempOnExport is set, because the JSON copies are written
        /// into it. Delete errors are logged and swallowed so that they never hide the result or
        /// the exception from Notify.
        /// </summary>
        private void DeleteExportFolderIfRequired()
        {
            try
            {
                if (!this.addinPreferences.WriteToTempOnExport && this.systemEnvironment.DirectoryExists(this.exportFolderPath))
                {
                    this.systemEnvironment.DeleteDirectory(this.exportFolderPath, true);
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError("Error while deleting export folder: {0}", this.exportFolderPath, ex);
            }
        }

        /// <summary>
        /// The posts run one after another because the memo carries the acknowledgement ids of all
        /// three earlier posts. A failure in any post throws before the memo is sent and before any
        /// JSON copies are written.
        /// </summary>
        private async Task CompleteNotification(ISimulation simulation, string snapshotName, string snapshotDescription, DataSet dataTable, DataSet schemaDataSet, DataSet SVGDataSet, string fileName)
        {
            AcknowledgementResult dataAcknowledgeResult;
            using (_ = LogUtilities.DiagCommunication.Measure.Block(null, "PostSimCentralData API Call"))
            {
                dataAcknowledgeResult = await this.connectionManager.SimulationCommunicationChannel.PostSimCentralData(
                    this.addinPreferences.APSDataSource,
                    simulation.Name,
                    snapshotName,
                    dataTable,
                    string.Empty,
                    string.Empty,
                    "Process_Simulation",
                    addinPreferences.NotificationExpiryDuration).ConfigureAwait(false);
            }

            AcknowledgementResult schemaAcknowledgeResult;
            using (_ = LogUtilities.DiagCommunication.Measure.Block(null, "PostSimCentralSchema API Call"))
            {
                 schemaAcknowledgeResult = await this.connectionManager.SimulationCommunicationChannel.PostSimCentralSchema(
                    this.addinPreferences.APSDataSource,
                    simulation.Name,
                    snapshotName,
                    schemaDataSet,
                    string.Empty,
                    string.Empty,
                    "Process_Simulation",
                    addinPreferences.NotificationExpiryDuration).ConfigureAwait(false);
            }

            AcknowledgementResult SVGAcknowledgeResult;
            using (_ = LogUtilities.DiagCommunication.Measure.Block(null, "PostData SVG API Call"))
            {
                SVGAcknowledgeResult = await this.connectionManager.GenericCommunicationChannel.PostData(
                    this.addinPreferences.APSDataSource,
                    SVGDataSet,
                    string.Empty,
                    @"/Files('" + fileName + "')",
                    string.Empty,
                    "Process_Simulation",
                    null,
                    addinPreferences.NotificationExpiryDuration).ConfigureAwait(false);
            }

            using (_ = LogUtilities.DiagCommunication.Measure.Block(null, "PostMemo API Call"))
            {
                // The memo's own acknowledgement result is not used here.
                await this.PostMemo(simulation,
                    snapshotName,
                    snapshotDescription,
                    dataAcknowledgeResult,
                    schemaAcknowledgeResult,
                    SVGAcknowledgeResult).ConfigureAwait(false);
            }

            // Runs only after every post succeeds, so the JSON copies never exist for a failed
            // export.
            CreateJsonFromDataTable(dataTable, schemaDataSet, SVGDataSet, this.exportFolderPath);
        }

        /// <summary>
        /// Creates a json files from a data DataSet, schema DataSet, and a SVG DataSet in the specified folder inside the export folder path.
        /// </summary>
        private void CreateJsonFromDataTable(DataSet dataTable, DataSet schemaDataSet, DataSet SVGDataSet, string folderPath)
        {
            try
            {
                if (this.addinPreferences.WriteToTempOnExport)
                {
                    WriteDataTablesAsJson(dataTable, folderPath, "PostTableData");
                    WriteDataTablesAsJson(schemaDataSet, folderPath, "PostTableSchema");
                    WriteDataTablesAsJson(SVGDataSet, folderPath, "SVGDataSet");
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError("Error while writing DataTables as JSON files in folder: {0}", folderPath, ex);
            }
        }

        /// <summary>
        /// Writes each DataTable in the given DataSet as a separate JSON file in the specified folder.
        /// </summary>
        private void WriteDataTablesAsJson(DataSet dataTable, string folderPath, string folderName)
        {
            if (dataTable == null)
            {
                LogUtilities.LogDebug("DataSet is null, skipping writing JSON files for folder: {0}", folderName);
                return;
            }


            string exportDataFolderPath = this.CreateDirectory(folderPath, folderName);
            foreach (DataTable table in dataTable.Tables)
            {
                // Tables with neither rows nor columns are skipped. A table with columns but no
                // rows is written as its column list, so its schema is still kept.
                if (table.Rows.Count != 0 || table.Columns.Count != 0)
                {
                    // Convert DataTable to JSON string
                    string jsonString = JsonConvert.SerializeObject(table.Rows.Count != 0 ? (object)table : table.Columns, Formatting.Indented);

                    // Construct file path
                    string filePath = Path.Combine(exportDataFolderPath, $"{table.TableName}.json");

                    // Write JSON string to file
                    this.systemEnvironment.FileWriteAllText(filePath, jsonString);
                }
            }
        }

        private string CreateDirectory(string folderPath, string folderName)
        {
            var exportDataFolderPath = Path.Combine(folderPath, folderName);
            if (!this.systemEnvironment.DirectoryExists(exportDataFolderPath))
            {
                this.systemEnvironment.CreateDirectory(exportDataFolderPath);
            }

            return exportDataFolderPath;
        }

        private async Task<(ReturnCode returnCode, DataSet dataTable, DataSet schemaDataSet, DataSet SVGDataSet, string fileName)> GenerateData(ISimulation simulation, ISnapshot snapshot)
        {
            // Returned with the early failures, which post nothing; the SVG read supplies the
            // name used for the SVG post path.
            string fileName = string.Empty;

            var dataInput = new InputData
            {
                SimulationName = simulation.Name,
                SnapshotName = snapshot.Name,
            };

            // The data and schema reads start together and are awaited with WhenAll. If either
            // task throws, the exception propagates out of GenerateData.
            var getTableDataTask = this.simCentralDataSource.GetTableData(dataInput, this.exportFolderPath);
            var getSchemaDataTask = this.simCentralDataSource.GetTableSchema(dataInput.SimulationName, this.exportFolderPath);

            // Set up all the tasks
            var jobs = new[] { getTableDataTask, getSchemaDataTask };

            // Wait for everything to finish
            var results = await Task.WhenAll(jobs).ConfigureAwait(false);
            var (dataResult, dataTable) = results[0];
            var (SchemaReturnCode, schemaDataSet) = results[1];

            // Get data and validate
            if (dataResult != ReturnCode.E_Success)
            {
                return (dataResult, dataTable, null, null, fileName);
            }

            // Get schema and validate
            if (SchemaReturnCode != ReturnCode.E_Success)
            {
                return (SchemaReturnCode, dataTable, schemaDataSet, null, fileName);
            }

            // Get SVG data
            var (SVGReturnCode, svgFilePath, SVGDataSet) = this.simCentralDataSource.GetSVGDataSet(dataInput.SimulationName, this.exportFolderPath);
            return (SVGReturnCode, dataTable, schemaDataSet, SVGDataSet, Path.GetFileName(svgFilePath));
        }

        private async Task<AcknowledgementResult> PostMemo(ISimulation simulation, string snapshotName, string snapshotDescription, AcknowledgementResult dataAcknowledgment, AcknowledgementResult schemaAcknowledgment, AcknowledgementResult SVGAcknowledgment)
        {
            // The memo context is built as a JObject through dynamic, so each property assignment
            // becomes a JSON field in the serialized memo.
            dynamic memocontext = new JObject();
            memocontext.ProductName = "Process_Simulation";
            memocontext.SimulationName = simulation.Name;
            memocontext.SimCaseOrSnapShotName = snapshotName;
            // The plant area is read from the simulation's ObveRo info on every post.
            memocontext.PlantArea = ObveRoInfoHelper.GetObveRoInfo(simulation).PlantArea;
            memocontext.Message = snapshotDescription;
            memocontext.DataAckId = dataAcknowledgment.AcknowledgementId;
            memocontext.SchemaAckId = schemaAcknowledgment.AcknowledgementId;
            memocontext.SVGAckId = SVGAcknowledgment.AcknowledgementId;
            memocontext.DataType = "memo";

            var memo = new Acknowledgement
            {
                Context = JsonConvert.SerializeObject(memocontext),
                Topic = this.addinPreferences.APSDataSource
            };

            // The channel is cast to IBaseClient to reach PostMemo. If the channel does not
            // implement that interface, this throws InvalidCastException.
            var acknowledgementId = await ((IBaseClient<SimulationDataSource>)this.connectionManager.SimulationCommunicationChannel).PostMemo(addinPreferences.APSDataSource, memo, addinPreferences.NotificationExpiryDuration).ConfigureAwait(false);
            return new AcknowledgementResult(acknowledgementId);
        }

        private async Task ExportAllFiles(ISimulation simulation)
        {
            // The export steps run in order, and the first exception stops the remaining steps.
            using (_ = LogUtilities.DiagCommunication.Measure.Block(null, "ExportAllFiles"))
            {
                await this.ExportSimxFile(simulation);
                await this.ExportLibraries();
                await this.ExportVariableTypesXmlFile(simulation);
                await this.ExportVariablesAndParametersSummary(simulation);
            }
        }

        /// <summary>
        /// Exports the opened Simulation into a simx file, and places it in the export folder path.
        /// </summary>
        private async Task ExportSimxFile(ISimulation simulation)
        {
            var filePath = Path.Combine(this.exportFolderPath, simulation.Name + ".simx");
            ExportError result = await simulation.Export(filePath);
            // Only the out-of-memory outcome is turned into an exception; other ExportError values
            // are ignored here.
            if (result == ExportError.OutOfMemoryWhileExporting)
            {
                throw new InsufficientMemoryException(StringResources.ExportLargeSimulationFailedErrorMessage);
            }
        }

        /// <summary>
        /// Exports all the currently opened libraries into libx files, and places them in the export folder path.
        /// </summary>
        private async Task ExportLibraries()
        {
            foreach (var libraryFile in this.clientDataModel.LibraryManager.Libraries)
            {
                string filePath = Path.Combine(this.exportFolderPath, libraryFile.Name + ".libx");
                await this.clientDataModel.LibraryManager.ExportLibrary(libraryFile.Name, filePath);
            }
        }

        /// <summary>
        /// Exports the variable types for the simulation in an XML format and writes it to a file.
        /// </summary>
        /// <param name="simulation"> The simulation whose variable types are to be exported. </param>
        /// <returns> A task that represents the asynchronous operation of exporting the variable types. </returns>
        private async Task ExportVariableTypesXmlFile(ISimulation simulation)
        {
            // The extension is asked for the "VariableTypes" string, and that string is written as
            // the XML. If the key is missing from the result, the indexer throws.
            var variableTypeItem = await ExtensibilityHelper.PostExtensionUoW(this.clientDataModel.ClientDataAccess, "Simulation.ObveRo", simulation, new Dictionary<string, string> { { "VariableTypes", string.Empty } });
            var variableTypeXmlPath = Path.Combine(exportFolderPath, "VariableTypes.xml");
            systemEnvironment.FileWriteAllText(variableTypeXmlPath, variableTypeItem.Strings["VariableTypes"]);
        }

        /// <summary>
        /// Exports a summary of variables and parameters from a given simulation and writes the result to a CSV file.
        /// </summary>
        /// <param name="simulation"> The simulation to be exported. </param>
        /// <returns> A task that represents the asynchronous export operation. </returns>
        private async Task ExportVariablesAndParametersSummary(ISimulation simulation)
            {
            // The model entry's "submodelquery" is set to this same array below, so the query
            // recurses into submodels; PreserveReferencesHandling.All lets the self-reference
            // serialize as a $ref instead of looping forever.
            var childTypes = new object[]
            {
                new Dictionary<string, object> { { "type", "model" }, { "fields", new[] { "name" } }, { "submodelquery", null } },
                new Dictionary<string, object> { { "type", "variable" }, { "fields", new[] { "name", "vartype", "internalunit" } } },
                new Dictionary<string, object> { { "type", "parameter" }, { "fields", new[] { "name", "paramtype", "internalunit" } } },
            };
            ((dynamic)childTypes[0])["submodelquery"] = childTypes;

            var args = new Dictionary<string, string> { { "childTypes", JsonConvert.SerializeObject(childTypes, new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.All }) } };
            
            var simName = simulation.Name;
            // The model path is passed as a JSON string literal, so it arrives quoted, for example
            // "\"Sim1.Main\"".
            var modelName = JsonConvert.SerializeObject(simName + ".Main");
            
            var modelStream = await this.clientDataModel.ClientDataAccess.ExportSimObject(modelName, "Simulation", 0, "Simulation", args);
            
            // The stream is read in full into memory before parsing, and it is not disposed here.
            var jobj = JObject.Parse(new StreamReader(modelStream).ReadToEnd());

            var outputCsvPath = Path.Combine(this.exportFolderPath, simName + ".Variables.csv");
            // Flush ensures everything is written before the stream is disposed.
            using (var sw = new StreamWriter(this.systemEnvironment.FileCreateAsStream(outputCsvPath)))
            {
                CsvWriteJToken(sw, string.Empty, jobj);
                sw.Flush();
            }
        }

            /// <summary>
            /// Creates a unique temporary folder within the system's temp directory and returns the path to the newly created folder.
            /// </summary>
            /// <returns> The path to the newly created temporary folder. </returns>
            private string CreateRandomTempFolder()
        {
            string tempFolderPath = Path.Combine(this.systemEnvironment.GetTempPath(), this.systemEnvironment.GetRandomFileName());
            this.systemEnvironment.CreateDirectory(tempFolderPath);
            return tempFolderPath;
        }

        /// <summary>
        /// Writes one CSV line per parameter ("p") and variable ("v") as name,kind,type,unit, then
        /// recurses into each child model's "lists" with the child's name plus "." appended to the
        /// path. For example, a variable "T" in child model "Tank1" under the root is written as
        /// "Tank1.T,v,&lt;vartype&gt;,&lt;internalunit&gt;". Child models with no "lists" entry are
        /// skipped, along with everything beneath them.
        /// </summary>
        internal static void CsvWriteJToken(StreamWriter sw, string path, JObject model)
            {
                JToken parameters;
                if (model.TryGetValue("parameter", out parameters))
                {
                    foreach (JToken parameter in (JArray)parameters)
                    {
                        // A missing "name" leaves only the path prefix; a missing type or unit
                        // leaves that column empty.
                        sw.WriteLine($"{path + parameter["name"]?.ToString()},p,{parameter["paramtype"]},{parameter["internalunit"]}");
                    }
                }

                JToken variables;
                if (model.TryGetValue("variable", out variables))
                {
                    foreach (var variable in variables)
                    {
                        sw.WriteLine($"{path + variable["name"]?.ToString()},v,{variable["vartype"]},{variable["internalunit"]}");
                    }
                }

                JToken childModels;
                if (model.TryGetValue("model", out childModels))
                {
                    // Each entry is cast to JObject, so a non-object entry under "model" throws
                    // InvalidCastException.
                    foreach (JObject childModel in childModels)
                    {
                        JToken children;
                        if (childModel.TryGetValue("lists", out children))
                        {
                            CsvWriteJToken(sw, path + childModel["name"]?.ToString() + ".", (JObject)children);
                        }
                    }
                }
            }
        }
}
