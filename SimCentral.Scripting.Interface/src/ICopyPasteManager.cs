/*
 * Asynchronous copy and paste of simulation items. Copy takes separate arrays for models, trends
 * and variable references, Paste takes an itemCount for a target flowsheet, and the record methods
 * pass selections and values as single strings.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface ICopyPasteManager : IAutomationManager
  {
    Task<string[]> Copy(string simulationName, string[] selectedModel, string[] selectedTrend, string[] selectedVariableReference, int timeOut = 0);
    
    Task<string[]> Paste(string simulationName, string flowsheetName, int itemCount, int timeOut = 0);

    Task<bool> PasteRecords(string simulationName, string selectedSimObjectNames, string pastedValues, int timeOut = 0);

    Task<object> CopyRecords(string simulationName, string selectedSimObjectNames, int timeOut = 0);

    Task<object> CopyRecordValues(string simulationName, string selectedSimObjectNames, int timeOut = 0);
  }
}
