using System;
using System.Data;
using System.Threading.Tasks;
using SimCentral.Client.ObveRo.Builder;

namespace SimCentral.Client.ObveRo.Service
{
    /// <summary>
    /// Reads an exported simulation's data, schema and SVG (<see cref="SimCentralDataSource"/>).
    /// </summary>
    public interface ISimCentralDataSource
    {
        Task<ValueTuple<ReturnCode, DataSet>> GetTableData(InputData inputData, string exportFolderPath);

        Task<ValueTuple<ReturnCode, DataSet>> GetTableSchema(string simulationName, string exportFolderPath);

        (ReturnCode returnCode, string svgFilePath, DataSet dataSet) GetSVGDataSet(string simulationName, string exportFolderPath);
    }

    /// <summary>
    /// Draws an exported simulation's flowsheet as an SVG file.
    /// </summary>
    public interface ISVGHelper
    {
        /// <summary>
        /// Writes the SVG of the simulation file (name with extension) of the export folder into the
        /// folder's SVG output folder, under the simulation's name.
        /// </summary>
        Task GenerateSVG(string simulationName, string exportFolderPath);
    }
}
