/*
 * Specializes PlotReferenceCopyCollection for TrendReference and Trend, passing a new
 * TrendImportExportMethods to the base constructor.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    public class TrendReferenceCopyCollection : PlotReferenceCopyCollection<TrendReference, Trend>
    {
        public TrendReferenceCopyCollection() : base(new TrendImportExportMethods())
        {
        }
    }
}
