/*
 * Holds per-connection API settings, read back through ISimCentral.ApiOptions. Every property is a
 * nullable value type or a string, so each one can stay null when no value was supplied, which
 * keeps an unset option apart from false or zero.
 */
namespace SimCentral.Scripting.Interface
{
    public class ApiOptions
    {
        public int? Timeout { get; set; }

        public int? BrowseSetupTime { get; set; }

        public int? SolveTickTime { get; set; }

        public bool? EnableApiLogging { get; set; }

        public string LogLevel { get; set; }

        public string LogFile { get; set; }

        public string UseClientAccess { get; set; }

        public bool? WaitForNoSimulationActivity { get; set; }

        public bool? WaitOnSolve { get; set; }

        public bool? WaitOnMessageQueueUpdate { get; set; }

        public int? ServerPollingTimeInMilliSec { get; set; }

        public bool? UpdateDefaultSnapshot { get; set; }

        public bool? UpdateVarSolveStatusForChangeVarValueInDynamics { get; set; }

        public string ClientApp { get; set; }
    }
}
