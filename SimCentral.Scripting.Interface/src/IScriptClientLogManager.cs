/*
 * Appends one message to the script client log and reports a bool.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IScriptClientLogManager : IAutomationManager
  {
    Task<bool> AppendToScriptClientLog(string message, object apiOptions = null);
  }
}
