namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared.Plot2D;
    using SolutionEngine.SolutionEngine;

    /// <summary>
    /// Interface for Heat curve and Phase evevelope.
    /// </summary>
    public interface IInternalThermoDiagrams
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the legend.
        /// </summary>
        string Legend { get; set; }

        /// <summary>
        /// Gets the instance of <see cref="IThermoDiagram"/> for internal usage.
        /// </summary>
        IThermoDiagram ThermoDiagram { get; }

        /// <summary>
        /// Cached InputXml data.
        /// </summary>
        string CachedSpecificationInXml { get; }

        /// <summary>
        /// Gets or sets the report option.
        /// </summary>
        [JsonProperty]
        ReportOptions ReportOption { get; set; }

        /// <summary>
        /// Gets the collection of results.
        /// </summary>
        IReadOnlyList<ICurveResult> Results { get; }

        /// <summary>
        /// Method for computing the thermodynamic diagrams.
        /// </summary>
        /// <returns>Status of calculation.</returns>
        bool Calculate();

        /// <summary>
        /// Method will return the <see cref="System.IO.Stream"/> instance containing the excel details to be downloaded to the user.
        /// </summary>
        /// <returns>ByteStream.</returns>
        System.IO.Stream GenerateExcelFile();

        /// <summary>
        /// Alrgorithm to generate the 2D plot data.
        /// </summary>
        /// <returns>Array of plot data.</returns>
        IPlotData[] GeneratePlotData();

        /// <summary>
        /// Get the double properties for internal usage.
        /// </summary>
        /// <returns>Dictionary of graphical properties for double type.</returns>
        Dictionary<string, double> GetGraphicalDoubles();

        /// <summary>
        /// Set the double properties for internal usage.
        /// </summary>
        /// <param name="graphicalDoubles">Dictionary of graphical properties for double type.</param>
        void SetGraphicalDoubles(Dictionary<string, double> graphicalDoubles);

        /// <summary>
        /// Get the string properties for internal usage.
        /// </summary>
        /// <returns>Dictionary of graphical properties for string type.</returns>
        Dictionary<string, string> GetGraphicalStrings();

        /// <summary>
        /// Set the string properties for internal usage.
        /// </summary>
        /// <param name="graphicalStrings">Dictionary of graphical properties for string type.</param>
        void SetGraphicalStrings(Dictionary<string, string> graphicalStrings);
    }
}
