/*
 * Three asynchronous reads of a simulation's models, model types and connectors, none taking a
 * timeout.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IDiagramManager : IAutomationManager
  {
    Task<object[]> GetModels(string simulation);
    Task<string[]> GetModelTypes(string simulation);
    Task<object[]> GetConnectors(string simulation);
  }
}
