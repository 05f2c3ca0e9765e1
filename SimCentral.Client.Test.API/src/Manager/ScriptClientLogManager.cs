/*
 * Writes each script client log message through LogUtilities.WriteLine and reports success as an
 * already completed task, without using apiOptions.
 */
using System.Threading.Tasks;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.Test.API.Manager
{
    public class ScriptClientLogManager : IScriptClientLogManager
    {
        public Task<bool> AppendToScriptClientLog(string message, object apiOptions = null)
        {
            LogUtilities.WriteLine(message);
            // The result is true whatever the message holds.
            return Task.FromResult<bool>(true);
        }
    }
}
