/*
 * Asynchronous edits and reads on models inside a named simulation: add, remove, rename, change
 * type, extend, hide and show, plus badge and error reads. Edits take an int timeOut defaulting to
 * 0; the two reads take an untyped apiOptions object instead.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IModelManager : IAutomationManager
  {
    Task<string> AddModel(string simulationName, string flowsheetName, string sourceModelName, object x, object y, int timeOut = 0);
    
    Task<bool> RemoveModel(string simulationName, string sourceModelName, int timeOut = 0);
    
    Task<bool> RenameModel(string simulationName, string modelName, string newName, int timeOut = 0);
    
    Task<bool> ChangeModelType(string simulationName, string sourceModelName, string targetModelType, int timeOut = 0);
    
    Task<bool> ExtendModel(string simulationName, string modelName, string extensionModelType, int timeOut = 0);

    /// <summary>
    /// Answers with a bool array of badge states; the interface does not fix its length.
    /// </summary>
    Task<bool[]> GetModelBadgeStatus(string simulationName, string modelName, object apiOptions = null);

    Task<object> GetModelErrorMessages(string simulationName, string modelName, object apiOptions = null);


    Task<string[]> HideModel(string simulationName, string[] selectedModel, int timeOut = 0);


    Task<string[]> ShowModel(string simulationName, string[] selectedConnectors, int timeOut = 0);

  }
}
