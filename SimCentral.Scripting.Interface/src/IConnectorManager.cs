/*
 * Asynchronous connector operations on a named simulation, reached through
 * ISimCentral.GetService<T> because the interface extends IAutomationManager. Each method takes an
 * optional int timeOut defaulting to 0, and every result arrives as a task.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IConnectorManager : IAutomationManager
  {
    Task<string> AddConnector(string simulationName, string flowsheetName, string from, string to, int timeOut = 0);
    
    Task<bool> RemoveConnector(string simulationName, string connectorName, int timeOut = 0);
    
    Task<string> AddConnectionModel(string simulationName, string flowsheetName, string from, string to, string usingModel, int timeOut = 0);
    
    /// <summary>
    /// x and y are typed object, so the signature puts no numeric type on the placement
    /// coordinates.
    /// </summary>
    Task<string> AddSISOConnectionModel(string simulationName, string flowsheetName,  string modelType, string connectionModelType, string dirtyItem, string newItem, object x, object y, int timeOut = 0);
    
    Task<object> GetPortConnectionCount(string simulationName, string portName, int timeOut = 0);
    
    Task<string[]> GetConnectorList(string simulationName, int timeOut = 0);

  }
}
