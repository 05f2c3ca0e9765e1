/*
 * Asynchronous flowsheet and equation operations on a named simulation. The flowsheet methods and
 * RemoveEquation take an int timeOut defaulting to 0, while CreateEquation and
 * SetEquationActiveInMode take an untyped apiOptions object defaulting to null instead.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IFlowsheetManager : IAutomationManager
  {
    Task<string> AddFlowsheet(string simulationName, object x, object y, int timeOut = 0);
    
    Task<bool> RemoveFlowsheet(string simulationName, string subFlowsheetName, int timeOut = 0);
    
    Task<bool> RenameFlowsheet(string simulationName, string flowsheetName, string newName, int timeOut = 0);

    Task<bool> RemoveEquation(string simulationName, string equationName, int timeOut = 0);

    Task<string> CreateEquation(string simulationName, string name, string formula, object apiOptions = null);

    Task<bool> SetEquationActiveInMode(string simulationName, string name, string simMode, bool isActive, object apiOptions = null);
  }
}
