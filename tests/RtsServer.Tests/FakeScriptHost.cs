using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Newtonsoft.Json;
using Simcentralrts;

namespace RtsServer.Tests
{
    /// <summary>
    /// Answers the RTS server in place of the ScriptHost program: it records each sequence event,
    /// holds the first until released, and reports every event as succeeded. Its port file names a
    /// sleeping process, which the server takes for the running script host.
    /// </summary>
    internal sealed class FakeScriptHost : RtsScriptHostSvc.RtsScriptHostSvcBase, IDisposable
    {
        private readonly Server server;
        private readonly Process standIn;
        private readonly string portFile;

        public FakeScriptHost(string portFile)
        {
            server = new Server
            {
                Services = { RtsScriptHostSvc.BindService(this) },
                Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) },
            };
            server.Start();
            standIn = Process.Start(new ProcessStartInfo("sleep", "600") { UseShellExecute = false });
            this.portFile = portFile;
            File.WriteAllText(portFile, JsonConvert.SerializeObject(new { PortNumber = server.Ports.Single().BoundPort, ProcessId = standIn.Id, ShutdownEventName = string.Empty, AsService = false }));
        }

        public List<string> Events { get; } = new List<string>();

        public ManualResetEventSlim FirstEventReceived { get; } = new ManualResetEventSlim();

        public ManualResetEventSlim Release { get; } = new ManualResetEventSlim();

        /// <summary>
        /// When true, each Run event sets the sequence's SimStatus to "Ran for" its timestamp, as the sample does.
        /// </summary>
        public bool SetsSimStatus { get; set; }

        public override async Task RunSequenceEvent(ScriptHostRunSequenceRequest request, IServerStreamWriter<ScriptHostRunSequenceReply> responseStream, ServerCallContext context)
        {
            lock (Events)
            {
                Events.Add(request.SequenceName + " " + request.EventName + " " + request.HistTimestamp);
            }
            FirstEventReceived.Set();
            Release.Wait(TimeSpan.FromSeconds(30));
            if (SetsSimStatus && request.EventName == ScriptEvent.Run)
            {
                await responseStream.WriteAsync(new ScriptHostRunSequenceReply { CustomfieldUpdate = new CustomFieldRec { FieldName = "SimStatus", FieldValue = "Ran for " + request.HistTimestamp } });
            }
            await responseStream.WriteAsync(new ScriptHostRunSequenceReply { Status = ScriptRunStatus.Succeeded });
        }

        public void Dispose()
        {
            Release.Set();
            File.Delete(portFile);
            server.ShutdownAsync().Wait();
            standIn.Kill();
        }
    }
}
