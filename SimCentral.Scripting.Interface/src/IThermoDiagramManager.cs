using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// The thermo diagrams of a simulation (heat curves, phase envelopes, binary and ternary
  /// phase diagrams): their names, and each one's data as for Excel.
  /// </summary>
  public interface IThermoDiagramManager : IAutomationManager
  {
    Task<string[]> GetHeatCurves(string simulationName, object apiOptions = null);

    Task<string[]> GetPhaseEnvelopes(string simulationName, object apiOptions = null);

    Task<string[]> GetBinaryPhases(string simulationName, object apiOptions = null);

    Task<string[]> GetTernaryPhases(string simulationName, object apiOptions = null);

    Task<object> GetHeatCurveExcel(string simulationName, string heatCurveName, object apiOptions = null);

    Task<object> GetPhaseEnvelopeExcel(string simulationName, string phaseEnvelopeName, object apiOptions = null);

    Task<object> GetBinaryPhaseExcel(string simulationName, string binaryphaseName, object apiOptions = null);

    Task<object> GetTernaryPhaseExcel(string simulationName, string ternaryphaseName, object apiOptions = null);
  }
}
