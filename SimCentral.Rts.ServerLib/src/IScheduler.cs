/*
 * Each call here comes from the gRPC service. Initialize resumes backfills and then starts the
 * scheduled loop, request handlers start or stop runs, and Dispose calls Cancel.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SimCentral.Rts.ServerLib.RunInfo;
using SimCentral.Rts.ServerLib.SequenceRun;
using Simcentralrts;

namespace SimCentral.Rts.ServerLib
{
    /// <summary>
    /// Runs sequences: single runs, backfill runs over named timestamps, and the scheduled-run loop.
    /// </summary>
    internal interface IScheduler
    {
        void Cancel();
        void StartBackfillSequence(BackfillRunInfo backfillRunInfo);
        void StopBackfillSequence(string sequenceName);
        void StartScheduledRuns();
        /// <summary>
        /// The service maps a Failed or Restart status to an Error reply and any other status to
        /// Success.
        /// </summary>
        Task<ScriptRunStatus> ProcessSeqRunRequest(string scriptHostName, string sequenceName, string timestampNameOrValue, IProgress<RtsProgress> progress, ISequenceProgressUpdate sequenceProgressUpdate, CancellationToken ct);
        bool MoveCsvTimestampFiles(string sequenceName);
    }
}
