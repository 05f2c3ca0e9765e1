/*
 * Reads and sets variable values by simulation, with flags for whether a variable is specified and
 * whether its tracking is globally off.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  /// <summary>
  /// Variable values and their specification and tracking flags.
  /// </summary>
  public interface IVariableManager : IAutomationManager
  {
    Task<object> GetVariableValue(string simulation, object variable, object unit = null, int timeOut = 0);

    Task<object> DoesVariableExist(string simulation, object variable, int timeOut = 0);

    Task<object> GetVariableValueFromSnapshotHistory(string model, string variable, string simulation, string snapshot, object timestamp, int timeOut = 0);

    /// <summary>
    /// Takes apiOptions where GetVariableValue takes a timeout.
    /// </summary>
    Task<bool> SetVariableValue(string simulation, object variable, object value, object unit = null, object apiOptions = null);

    /// <summary>
    /// Unlike the value calls, these getters take the variable as a string and have no timeout.
    /// </summary>
    Task<bool> GetVariableSpecification(string simulation, string variable);

    Task<bool> SetVariableSpecification(string simulation, string variable, bool isSpecified, int timeOut = 0);

    Task<bool> GetVariableIsTrackingGlobalOff(string simulation, string variable);

    Task<bool> SetVariableIsTrackingGlobalOff(string simulation, string variable, bool tracking, int timeOut = 0);
  }
}
