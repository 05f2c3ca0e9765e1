/*
 * Gives scripts per-sequence state and services as globals: names and paths fixed at construction,
 * plus a history timestamp, client updater and Activity refreshed by Update. It subscribes to the
 * sequence's log session so each log update is passed on to the current client updater, and
 * Dispose removes that subscription. Until Update runs, Activity is null and HistTimestamp holds
 * DateTime's default.
 */
using System;
using System.Collections.Generic;
using RtsTaskSupport;
using SimCentral.Rts.Shared.Interfaces.Logging;

namespace ScriptHost
{
    public sealed class Global : IDisposable
    {
        private readonly RtsScriptHostSvcImpl svc;
        private readonly IDictionary<string, string> apiOptions;
        private ClientUpdater clientUpdater;
        private readonly ILoggerSession seqLogSession;
        internal Global(RtsScriptHostSvcImpl svc, string sequence_name, string sequenceDirPath, string sequencesPath, string sequencesLibPath, string logsPath, IDictionary<string,string> apiOptions)
        {
            this.svc = svc;
            SequenceName = sequence_name;
            SequencePath = sequenceDirPath;
            SequencesPath = sequencesPath;
            SequencesLibPath = sequencesLibPath;
            LogsPath = logsPath;
            this.apiOptions = apiOptions;
            seqLogSession = svc.GetLogForSequence(sequence_name);

            // Log updates raised before Update supplies a client updater are dropped by the null
            // check in Log_LogUpdated.
            seqLogSession.LogUpdateEvent += Log_LogUpdated;
        }

        public void Dispose()
        {
            seqLogSession.LogUpdateEvent -= Log_LogUpdated;
        }
        
        private void Log_LogUpdated(object sender, EventArgs e)
        {
            // The sender is cast to string, so the session must raise the event with a string or
            // null as sender, and any other type throws here.
            clientUpdater?.LogUpdate((string)sender);
        }
        
        // Global Scripting API Variables
        public object sc => svc.GetSimCentral(apiOptions);
        
        public string SequenceName    { get; }
        public string SequencePath   { get; }
        public string SequencesPath { get; }
        public string SequencesLibPath { get; }
        public string LogsPath { get; }
        public DateTime HistTimestamp { get => histTimestamp; }
        private DateTime histTimestamp;

        internal void Update(string histTimestamp, ClientUpdater clientUpdater) 
        { 
            // An empty or unparsable timestamp, for example "" or "abc", falls back to the current
            // local time.
            if (!DateTime.TryParse(histTimestamp, out this.histTimestamp))
            {
                this.histTimestamp = DateTime.Now;
            }
            this.clientUpdater = clientUpdater;
            // The activity is fetched again on each call with the new updater, so it always
            // matches the latest client.
            Activity = svc.GetActivityForSequence(SequenceName, clientUpdater);
        }

        public Activity Activity { get; private set; }

        public Serilog.ILogger Log => seqLogSession.Log;
    }
}
