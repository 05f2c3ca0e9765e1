/*
 * Asynchronous lifecycle and solve control for simulations: import, export, create, rename,
 * delete, open, save and close; solve mode, manual and dynamic solves; status, activity and time
 * reads; and generic queries. Most calls take an int timeOut defaulting to 0, a few take an
 * untyped apiOptions object instead, and GetOpenSimulations and GetAvailableSimulations take
 * neither.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface ISimulationManager : IAutomationManager
  {
    Task<string> ImportSim(string simulationPath, int timeOut = 0);

    Task<bool> OpenSimulation(string simulationName, int timeOut = 0);

    Task<object> CloseOpenSimulations(int timeOut = 0);
    
    Task<bool> CloseSimulation(string simulationName, bool discard, int timeOut = 0);
    
    /// <summary>
    /// action is a plain string rather than an enum, and the answer is a string array.
    /// </summary>
    Task<string[]> UndoRedoSimulation(string simulationName, string action, object apiOptions = null);
    
    Task<bool> ExportSim(string simulationName, string simulationPath, int timeOut = 0);
    
    Task<bool> DeleteSim(string simulationName, int timeOut = 0);
    
    Task<string> CreateSim(string creator, string template, int timeOut = 0);

    Task<bool> RenameSim(string oldName, string newName, int timeOut = 0);

    Task<bool[]> GetSimulationStatus(string simulationName, object apiOptions = null);
    
    Task<object> GetSimulationActivities(string simulationName, int timeOut = 0);

    Task<bool> UpdateSimulationAutomaticSolve(string simulationName , bool isAutomatic, int timeOut = 0);
    
    Task<bool> GetSimulationAutomaticSolve(string simulationName, int timeOut = 0);
    
    Task<bool> TriggerManualSolve(string simulationName, int timeOut = 0);
    
    Task<bool> TriggerManualSolvePartialWait(string simulationName, object solveActivityLevel, int timeOut = 0);
    
    /// <summary>
    /// time is typed object and unit defaults to null, so a caller may pass a duration without
    /// naming its unit.
    /// </summary>
    Task<bool> RunDynamics(string simulationName, object time, string unit = null, object apiOptions = null);
    
    Task<bool> SolveSteadyStateDynamics(string simulationName, int timeOut = 0);

    Task<bool> TriggerStopSolve(string simulationName, int timeOut = 0);

    Task<bool> UpdateSimulationMode(string simulationName, string mode, int timeOut = 0);

    Task<string> GetSimulationMode(string simulationName, int timeOut = 0);
    
    Task<object> GetSimulationTimeDetails(string simulationName, int timeOut = 0);
    
    Task<string[]> GetOpenSimulations();
    
    Task<string[]> GetAvailableSimulations();
    
    Task<bool> RunSingleStep(string simulationName, object apiOptions = null);

    Task<bool> SaveSimulation(string simulationName, int timeOut = 0);

    Task<bool> SetAutoSaveMode(string simulationName, bool autoMode, int timeOut = 0);

    Task<object> GetSimulationStats(string simulationName, int timeOut = 0);

    /// <summary>
    /// Query takes one resource and an array of child-type descriptions, QueryBatch takes an array
    /// of whole queries, and both return an untyped result.
    /// </summary>
    Task<object> Query(string area, object resource, object[] childTypes, int timeOut = 0);

    Task<object> QueryBatch(string area, object[] queries, int timeOut = 0);

    Task<object> GetServerStatistics(object apiOptions = null);

    /// <summary>
    /// resetLog defaults to false, so a call that omits it adds the message without asking for a
    /// reset.
    /// </summary>
    Task<bool> AppendToLog(string simulationName, string logName, string message, bool resetLog = false, object apiOptions = null);
  }
}
