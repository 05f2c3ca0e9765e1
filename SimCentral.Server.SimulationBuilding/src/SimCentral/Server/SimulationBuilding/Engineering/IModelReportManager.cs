/*
 * Defines two report kinds and a manager that generates a report for a simulation and a model.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering
{
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    public enum ReportType
    {
        KeywordViewLikeReport,
        ModelInstantiationReport,
    }

    public interface IModelReportManager
    {
        /// <summary>
        /// The report type picks which of the two kinds is produced.
        /// </summary>
        void GenerateReport(ISimulation simulation, IIntModelBase modelBase, ReportType reportType);
    }
}
