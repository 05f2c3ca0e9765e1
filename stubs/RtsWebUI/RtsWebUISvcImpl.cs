// Stand-in for the RTS web UI's gRPC service (see Program.cs): Ping echoes the time it is sent,
// ListSequences answers with the RTS server's latest sequence update, and the LogDb calls work on
// the web UI's log store.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Simcentralrts;

namespace RtsWebUI
{
    internal sealed class RtsWebUISvcImpl : RtsWebUISvc.RtsWebUISvcBase
    {
        private readonly LogStore logStore;
        private readonly int timeoutMilliseconds;
        private readonly ManualResetEventSlim sequencesReceived = new ManualResetEventSlim();
        private ServerListSequencesReply sequences = new ServerListSequencesReply();

        public RtsWebUISvcImpl(LogStore logStore, int timeoutMilliseconds)
        {
            this.logStore = logStore;
            this.timeoutMilliseconds = timeoutMilliseconds;
        }

        public void SetSequences(ServerListSequencesReply reply)
        {
            sequences = reply;
            sequencesReceived.Set();
        }

        public override Task<PongReply> Ping(PingRequest request, ServerCallContext context)
            => Task.FromResult(new PongReply { Time = request.Time });

        /// <summary>
        /// Right after the start it waits for the server's first update.
        /// </summary>
        public override Task<ServerListSequencesReply> ListSequences(Empty request, ServerCallContext context)
        {
            sequencesReceived.Wait(timeoutMilliseconds);
            return Task.FromResult(sequences);
        }

        public override Task LogDbImport(Filepath request, IServerStreamWriter<TextResult> responseStream, ServerCallContext context)
            => Reply(responseStream, () => logStore.Import(request.Filepath_));

        public override Task LogDbExport(LogDbWithFromToRequest request, IServerStreamWriter<TextResult> responseStream, ServerCallContext context)
            => Reply(responseStream, () => logStore.Export(request.Filepath, From(request), To(request), false));

        public override Task LogDbPurge(LogDbWithFromToRequest request, IServerStreamWriter<TextResult> responseStream, ServerCallContext context)
            => Reply(responseStream, () => logStore.Export(request.Filepath, From(request), To(request), true));

        private static DateTimeOffset From(LogDbWithFromToRequest request)
            => request.FromDate?.ToDateTimeOffset() ?? DateTimeOffset.MinValue;

        /// <summary>
        /// RtsTool sends the year 1 for a date that was not given; as an end it means no end.
        /// </summary>
        private static DateTimeOffset To(LogDbWithFromToRequest request)
        {
            DateTimeOffset to = request.ToDate?.ToDateTimeOffset() ?? DateTimeOffset.MinValue;
            return to == DateTimeOffset.MinValue ? DateTimeOffset.MaxValue : to;
        }

        private static async Task Reply(IServerStreamWriter<TextResult> responseStream, Func<IEnumerable<TextResult>> operation)
        {
            IEnumerable<TextResult> results;
            try
            {
                results = operation();
            }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException || e is CsvHelper.CsvHelperException || e is ArgumentException)
            {
                results = new[] { new TextResult { ReplyMessage = e.Message, ReplyStatus = ResultType.ResultError } };
            }
            foreach (TextResult result in results)
            {
                await responseStream.WriteAsync(result).ConfigureAwait(false);
            }
        }
    }
}
