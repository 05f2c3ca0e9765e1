using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Checks that variable references resolve in a simulation.
  /// </summary>
  public interface IVariableReferenceManager : IAutomationManager
  {
    Task<object> CheckVariableReferences(string simulation, string[] variableReferences, int timeOut = 0);
  }
}
