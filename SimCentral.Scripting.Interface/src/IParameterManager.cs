/*
 * Writing and reading a named parameter's value; the read also accepts an optional unit.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IParameterManager : IAutomationManager
  {
    Task<bool> UpdateParameterValue(string simulationName, string parameter, object value, object apiOptions = null);
    
    Task<object> ReadParameterValue(string simulationName, string parameter, string unit = null, object apiOptions = null);
  }
}
