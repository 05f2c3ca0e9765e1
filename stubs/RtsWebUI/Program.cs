// Stand-in for the RTS web UI (RtsWebUI.exe, webserver_exepath), a separate program that is not in
// this tree. The RTS server starts it as it starts the real one; it serves the web UI's gRPC
// service RtsWebUISvc on 127.0.0.1 and no web pages. It writes the web host port file
// (rts_webui_default_connection.json) that RtsTool reads, follows the sequence updates of the
// running RTS server, and ends when that server does.
// Usage: RtsWebUI [--settings-file PATH] [--internal-settings-file PATH] (other options are ignored);
// without them it reads Settings/ from its folder or a parent, as the RTS programs do.
using System;
using System.Composition.Hosting;
using System.Linq;
using System.Threading;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using RtsTaskCommon;
using Serilog;
using SimCentral.Logging.Serilog;
using SimCentral.PlatformAbstractions.Interfaces.IO;
using SimCentral.PlatformAbstractions.Interfaces.Threading;
using SimCentral.PlatformAbstractions.IO;
using SimCentral.PlatformAbstractions.Threading;
using SimCentral.Rts.Shared.Container;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Port;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Shared.Directory;
using SimCentral.Shared.FileSystem;
using SimCentral.Shared.ProcessSupport;
using Simcentralrts;

namespace RtsWebUI
{
    public static class Program
    {
        /// <summary>
        /// Exit code 2 tells the RTS server that another web UI holds the port file, so that it does
        /// not start this one again.
        /// </summary>
        public static int Main(string[] args)
        {
            IIOFactory ioFactory = new IOFactory();
            using CompositionHost container = new ContainerConfiguration()
                .WithExport(ioFactory)
                .WithExport(new AncestorDirectoryEntryLocator())
                .WithExport(new FileService(ioFactory))
                .WithExport<IThreadingFactory>(new ThreadingFactory())
                .WithExport(new ProcessService())
                .WithAssemblies(new[] { typeof(RtsTaskCommon.Composition).Assembly, typeof(SimCentral.Rts.Shared.Composition).Assembly, typeof(EventSinkFactory).Assembly })
                .CreateContainer();
            ContainerSettings containerSettings = container.GetExport<ContainerSettings>();
            containerSettings.AppName = "RtsWebUI";
            containerSettings.ReloadRtsSettings = false;
            containerSettings.RtsSettingsFilePath = Option(args, "--settings-file", "-s");
            containerSettings.InternalSettingsFilePath = Option(args, "--internal-settings-file", "-is");
            container.GetExport<CommonContext>().Initialize(false);

            InternalSettings internalSettings = container.GetExport<InternalSettingsService>().InternalSettings;
            ILogger log = container.GetExport<LoggerUtilities>().LoggerSession.Log;
            var service = new RtsWebUISvcImpl(new LogStore(System.IO.Path.Combine(container.GetExport<RtsSettingsService>().GetLogsFolder(), "rts_webui_logdb.csv")), internalSettings.long_timeout);
            var server = new Server
            {
                Services = { RtsWebUISvc.BindService(service) },
                Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) },
            };
            server.Start();
            string grpcUrl = "http://127.0.0.1:" + server.Ports.Single().BoundPort;

            RtsWebHostPort webHostPort = container.GetExport<RtsWebHostPort>();
            webHostPort.Initialize(RtsConstants.Default);
            var portFile = new RtsWebHostConnectionInfoPortFile(webHostPort.PortFilepath);
            (RtsWebHostConnectionInfoPortFile.Result written, Exception error) = portFile.WritePortFile(string.Empty, grpcUrl);
            if (written != RtsWebHostConnectionInfoPortFile.Result.Success)
            {
                log.Error(error, "RtsWebUI: could not write {PortFile}: {Result}", webHostPort.PortFilepath, written);
                server.ShutdownAsync().Wait();
                return written == RtsWebHostConnectionInfoPortFile.Result.FileInUse ? 2 : 1;
            }
            log.Information("RtsWebUI listening on {GrpcUrl}", grpcUrl);

            try
            {
                string serverName = WaitForRtsServer(container, internalSettings.long_timeout);
                if (serverName == null)
                {
                    log.Error("RtsWebUI: no RTS server came up");
                    return 1;
                }
                FollowSequenceUpdates(container.GetExport<Common>(), serverName, service, log);
                return 0;
            }
            finally
            {
                portFile.DeletePortFile();
                server.ShutdownAsync().Wait();
            }
        }

        /// <summary>
        /// The RTS server starts the web UI before it listens: the first configured server that
        /// runs within the timeout.
        /// </summary>
        private static string WaitForRtsServer(CompositionHost container, int timeoutMilliseconds)
        {
            string[] names = container.GetExport<RtsSettingsService>().RtsSettings.rts_servers.Keys.Select(InternalSettingsService.GetNameOrDefault).ToArray();
            for (var waited = 0; waited < timeoutMilliseconds; waited += 250)
            {
                foreach (string name in names)
                {
                    using RtsServerPort port = container.GetExport<RtsServerPort>();
                    port.Initialize(name);
                    if (port.IsProcessRunning())
                    {
                        return name;
                    }
                }
                Thread.Sleep(250);
            }
            return null;
        }

        /// <summary>
        /// Keeps the server's latest sequence list until the server ends the stream or goes away.
        /// </summary>
        private static void FollowSequenceUpdates(Common common, string serverName, RtsWebUISvcImpl service, ILogger log)
        {
            IOsChannel channel = common.RtsServerChannel(serverName);
            try
            {
                using AsyncServerStreamingCall<ServerListSequencesReply> updates = common.CreateRtsServerSvcClient(channel).GetSequenceUpdates(new Empty());
                while (updates.ResponseStream.MoveNext(CancellationToken.None).Result)
                {
                    service.SetSequences(updates.ResponseStream.Current);
                }
            }
            catch (AggregateException e) when (e.InnerException is RpcException)
            {
                log.Information("RtsWebUI: RTS server '{Server}' gone: {Status}", serverName, ((RpcException)e.InnerException).Status);
            }
            finally
            {
                channel.ShutdownAsync().Wait();
            }
        }

        private static string Option(string[] args, params string[] names)
        {
            int i = Array.FindIndex(args, a => names.Contains(a));
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
        }
    }
}
