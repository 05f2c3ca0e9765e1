/*
 * Hosts gRPC services on one port and blocks the calling thread until a named shutdown event is
 * signalled. GrpcListen calls Start to bind and start the server, clears the shutdown event,
 * signals an optional startup event created elsewhere, then waits. Afterwards Shutdown disposes
 * the caller's site and stops the server within a timeout. A port already in use is reported as
 * FailedToBindPort rather than thrown. In console mode the wait also polls the keyboard for a few
 * diagnostic keys.
 */
using Grpc.Core;
using SimCentral.PlatformAbstractions.Interfaces.Threading;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Rts.Shared.Status;
using SimCentral.Rts.Shared.Threading;
using Serilog;
using System;
using System.Collections.Generic;
using System.Composition;
using System.IO;
using ILogger = Serilog.ILogger;

namespace SimCentral.Rts.Shared.Net
{
    [Export]
    [Shared]
    public class GrpcCommon
    {
        private readonly InternalSettingsService internalSettingsService;
        private readonly IThreadingFactory threadingFactory;
        private readonly EventWaitHandleService eventWaitHandleService;
        private readonly ISystemStatus systemStatus;
        private readonly LoggerUtilities loggerUtilities;
        private ILogger Log => this.loggerUtilities.LoggerSession.Log;
        private InternalSettings Internal => this.internalSettingsService.InternalSettings;

        public enum GrpcListenResponse
        {
            Normal,
            FailedToBindPort,
        }

        [ImportingConstructor]
        public GrpcCommon(InternalSettingsService internalSettingsService, IThreadingFactory threadingFactory, EventWaitHandleService eventWaitHandleService, 
            ISystemStatus systemStatus, LoggerUtilities loggerUtilities)
        {
            this.internalSettingsService = internalSettingsService;
            this.threadingFactory = threadingFactory;
            this.eventWaitHandleService = eventWaitHandleService;
            this.systemStatus = systemStatus;
            this.loggerUtilities = loggerUtilities;
        }

        public GrpcListenResponse GrpcListen(IGrpcServerRunning site, string startupEventName, string shutdownEventName, string host, int port, IEnumerable<ServerServiceDefinition> serviceDefinitions, bool asService)
        {
            var (grpcServer, response) = Start(host, port, serviceDefinitions);
            // Here the server is null, so Shutdown only disposes the site.
            if (response == GrpcListenResponse.FailedToBindPort)
            {
                Shutdown(site, grpcServer);
                return GrpcListenResponse.FailedToBindPort;
            }

            Log.Information("Listening on port {0}", port);

            IEventWaitHandleWrapper shutdownEventEwh = null;

            if (!string.IsNullOrEmpty(shutdownEventName))
            {
                shutdownEventEwh = this.eventWaitHandleService.CreateOrGetEventHandle(shutdownEventName);
                // Reset clears any earlier signalled state of the shared event, so only a Set
                // after this point ends the wait.
                shutdownEventEwh.Reset();
            }

            // The startup event is only opened, never created; if no other party has created it,
            // the signal is skipped.
            if (!string.IsNullOrEmpty(startupEventName) && this.threadingFactory.EventWaitHandleTryOpenExisting(startupEventName, out var startupEventEwh))
            {
                Log.Information("Indicate startup - setting '{0}'", startupEventName);
                // Set only after the server is listening and the shutdown event is reset, so a
                // waiter that then signals shutdown is not lost.
                startupEventEwh!.Set();
                startupEventEwh!.Dispose();
            }

            bool done = false;
            while (!done)
            {
                try
                {
                    // With no shutdown event name nothing is waited on, so the loop ends at once
                    // and the server is shut down right after startup.
                    if (shutdownEventEwh is not null)
                    {
                        Wait(shutdownEventEwh, asService);
                    }
                    done = true;
                    Log.Information("Signal received");
                }
                catch (Exception)
                {
                    Log.Information("Exception.  Restarting");
                }
            }

            Shutdown(site, grpcServer);

            Log.Information("Server Listen done");
            return GrpcListenResponse.Normal;
        }

        /// <summary>
        /// The server uses insecure credentials. When binding fails, the returned server is null.
        /// gRPC would share a port with another process on Linux (SO_REUSEPORT); it is switched off
        /// so that a port in use fails to bind, as on Windows.
        /// </summary>
        public (Server server, GrpcListenResponse response) Start(string host, int port, IEnumerable<ServerServiceDefinition> serviceDefinitions)
        {
            Server grpcServer = new(new[] { new ChannelOption(ChannelOptions.SoReuseport, 0) });

            grpcServer.Ports.Add(host, port, ServerCredentials.Insecure);

            foreach (ServerServiceDefinition definition in serviceDefinitions)
            {
                grpcServer.Services.Add(definition);
            }

            try
            {
                grpcServer.Start();
                return (grpcServer, GrpcListenResponse.Normal);
            }
            catch (IOException ioe) when (ioe.Message.Contains("Failed to bind port"))
            {
                Log.Information("Port {0} in use.", port);
                return (null, GrpcListenResponse.FailedToBindPort);
            }
        }

        void Wait(IEventWaitHandleWrapper shudownEventEwh, bool runningAsService)
        {
            if (runningAsService)
            {
                // As a service there is no console, so the thread blocks without a timeout.
                shudownEventEwh.WaitOne();
            }
            else
            {
                int mark = 0;
                // Polls every 250 ms so key presses are handled while waiting: Enter prints a
                // blank line, C clears the screen, M logs an increasing mark number, and ? logs
                // the system status.
                while (!shudownEventEwh.WaitOne(250))
                {
                    try
                    {
                        if (Console.KeyAvailable)
                        {
                            var cki = Console.ReadKey();
                            if (cki.Key == ConsoleKey.Enter)
                            {
                                Console.WriteLine();
                            }
                            else if (cki.Key == ConsoleKey.C)
                            {
                                Console.Clear();
                            }
                            else if (cki.Key == ConsoleKey.M)
                            {
                                Log.Information("Mark {0}", ++mark);
                            }
                            else if (cki.KeyChar == '?')
                            {
                                this.systemStatus?.LogStatus(false, string.Empty, string.Empty);
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        loggerUtilities.LogException(ex);
                    }
                }
            }
        }

        private void Shutdown(IDisposable dq, Server grpcServer)
        {
            if (dq is not null)
            {
                // The site is disposed before the server is stopped, and also when the server
                // never started.
                dq.Dispose();
            }

            if (grpcServer is null)
            {
                return;
            }

            // Waits at most schedulegap_timeout milliseconds for the shutdown; on timeout it logs
            // and returns anyway.
            if (!grpcServer.ShutdownAsync().Wait(this.Internal.schedulegap_timeout))
            {
                Log.Verbose("Exit after timeout exceeded: {0}ms", this.Internal.schedulegap_timeout);
            }
        }
    }
}
