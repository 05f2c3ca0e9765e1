/*
 * Logs the system status in a given format and output, optionally for script hosts only, and lists
 * script host status records.
 */
using System.Collections.Generic;
using Simcentralrts;

namespace SimCentral.Rts.Shared.Status
{
    public interface ISystemStatus
    {
        void LogStatus(bool scripthostOnly, string format, string output);

        IList<ScriptHostStatusRec> GetScriptHostStatusList();
    }
}
