using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ObveRo.Service
{
    /// <summary>
    /// Reads a case published to the engineering data source (a data set in the form the add-in posts: a table
    /// "LIBRARY.TYPE" per model type, a row per model with its Name and a column per variable or parameter) and
    /// sends its values to the server through the simulation's models, as the user would set them.
    /// </summary>
    [Export(typeof(IMelnovoIntegrationReader))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MelnovoIntegrationReader : IMelnovoIntegrationReader
    {
        private readonly IMelnovoAddinPreferences preferences;
        private readonly IMelnovoConnectionManager connectionManager;

        [ImportingConstructor]
        public MelnovoIntegrationReader(IMelnovoAddinPreferences preferences, IMelnovoConnectionManager connectionManager)
        {
            this.preferences = preferences;
            this.connectionManager = connectionManager;
        }

        public async Task GetAndSendCaseDataToServer(ISimulation simulation, string caseName, string id, IReadOnlyList<(string Name, string Type)> updatedModels)
        {
            var data = await connectionManager.SimulationCommunicationChannel.GetSimCentralData(preferences.EngineeringDataSource, id).ConfigureAwait(false);
            foreach (DataTable table in data.Tables)
            {
                string type = table.TableName.Substring(table.TableName.IndexOf('.') + 1);
                foreach (DataRow row in table.Rows)
                {
                    string name = table.Columns.Contains("Name") ? row["Name"] as string : null;
                    var model = simulation.MainFlowsheet.FindModel(name);
                    if (model == null || (updatedModels != null && !updatedModels.Contains((name, type))))
                    {
                        continue;
                    }

                    foreach (DataColumn column in table.Columns)
                    {
                        // Only single values are set; the lists (feeds, products) and unknown columns are left.
                        if (!(row[column] is string text) || column.ColumnName == "Name")
                        {
                            continue;
                        }

                        var variable = model.Variables.FirstOrDefault(v => v.Name == column.ColumnName);
                        if (variable != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                        {
                            await variable.GuiSetValue(value).ConfigureAwait(false);
                        }
                        else if (model.Parameters.FirstOrDefault(p => p.Name == column.ColumnName) is IParameter parameter)
                        {
                            await parameter.SetParameterValue(text).ConfigureAwait(false);
                        }
                    }
                }
            }
        }
    }
}
