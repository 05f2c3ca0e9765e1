/*
 * Asynchronous start, stop, listing and status reads for scenarios of a named simulation, each
 * with an optional untyped apiOptions object defaulting to null.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IScenarioManager : IAutomationManager
  {
    Task<bool> RunScenario(string simulationName, string scenarioName, object apiOptions = null);

    Task<bool> StopScenario(string simulationName, string scenarioName, object apiOptions = null);

    Task<object> GetScenarios(string simulationName, object apiOptions = null);

    Task<object> GetScenarioStatus(string simulationName, string scenarioName, object apiOptions = null);
  }
}
