/*
 * Keeps one connection per ScriptHost name in a case-insensitive concurrent dictionary.
 * Connections are created through Common, with retries while the port is invalid, and are reused
 * while their process runs. OpenConnection, CloseConnection and Dispose all take the same lock, so
 * opening, closing and teardown never interleave; IsConnectionOpen reads the dictionary without
 * it. Closing shuts the channel down, resets the named shutdown event, removes and disposes the
 * entry, and stops the ScriptHost process if it is still running.
 */
using System;
using System.Collections.Concurrent;
using System.Composition;
using System.Globalization;
using System.Threading.Tasks;
using RtsTaskCommon;
using Serilog;
using Simcentralrts;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Port;
using SimCentral.Rts.Shared.Settings;
using SimCentral.PlatformAbstractions.Interfaces.Threading;

namespace SimCentral.Rts.ServerLib
{
    /// <summary>
    /// Manages a global list of client ScriptHostConnections.  Used to control connection lifetime.
    /// </summary>
    [Export(typeof(IScriptHostConnectionManager)), System.Composition.Shared]
    public class ScriptHostConnectionManager : IScriptHostConnectionManager, IDisposable
    {
        private readonly InternalSettingsService internalSettingsService;
        private readonly Common common;
        private readonly ServerRuntimeSettings serverRuntimeSettings;
        private readonly IThreadingFactory threadingFactory;
        private readonly LoggerUtilities loggerUtilities;

        private ILogger Log => loggerUtilities.LoggerSession.Log;
        private InternalSettings Internal => internalSettingsService.InternalSettings;
        /// <summary>
        /// Serializes OpenConnection, CloseConnection and Dispose, whose check-then-act steps the
        /// concurrent dictionary alone would not make atomic.
        /// </summary>
        private readonly object sync = new();

#pragma warning disable CA2213 //disposed via Dispose
        /// <summary>
        /// Keys compare case-insensitively, so "SH1" and "sh1" map to the same connection.
        /// </summary>
        private readonly ConcurrentDictionary<string, ScriptHostConnection> shChannels = new(StringComparer.InvariantCultureIgnoreCase);
#pragma warning restore CA2213

        [ImportingConstructor]
        public ScriptHostConnectionManager(InternalSettingsService internalSettingsService, Common common, ServerRuntimeSettings serverRuntimeSettings, IThreadingFactory threadingFactory, LoggerUtilities loggerUtilities)
        {
            this.internalSettingsService = internalSettingsService;
            this.common = common;
            this.serverRuntimeSettings = serverRuntimeSettings;
            this.threadingFactory = threadingFactory;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// Disposes (closes and cleans up) all of the ScriptHostConnections in this Manager
        /// </summary>
        public void Dispose()
        {
            lock (sync)
            {
                foreach (var sh in shChannels)
                {
                    // Each channel gets at most schedulegap_timeout to shut down; on timeout an
                    // error is logged, but the connection is still disposed and the loop moves on.
                    if (!sh.Value.Channel.ShutdownAsync().Wait(Internal.schedulegap_timeout))
                    {
                        Log.Error("Could not shutdown channel for: '{0}'", sh.Key);
                    }

                    sh.Value.Dispose();
                }

                // Clearing after the loop makes IsConnectionOpen return false for every name.
                shChannels.Clear();
            }
        }

        /// <summary>
        /// Close and clean up a connection in this manager
        /// </summary>
        /// <param name="scriptHostName">ScriptHost we are closing</param>
        public void CloseConnection(string scriptHostName)
        {
            // The C# lock is reentrant on the same thread, which OpenConnection relies on when it
            // calls this method while already holding sync.
            lock (sync)
            {
                if (!shChannels.TryGetValue(scriptHostName, out ScriptHostConnection scriptHostConnection))
                {
                    // An unknown name returns without effect, so a second close of the same name
                    // does nothing.
                    return;
                }

                Log.Warning("[{0}] Closing connection to ScriptHost.", scriptHostName);

                // Channel shutdown starts on a pool thread so it overlaps the event reset below;
                // it is waited on only after the entry has been removed.
                var shutdownChannelTask = Task.Run(() =>
                {
                    scriptHostConnection.Channel.ShutdownAsync().Wait();
                });

                var shutdownEventName = scriptHostConnection.AutoPort.Value.ConnectionInfo.ShutdownEventName;
                // The event is opened by name only if it already exists; Reset clears its signaled
                // state before the handle is released.
                if (threadingFactory.EventWaitHandleTryOpenExisting(shutdownEventName, out var shutdownEvent))
                {
                    Log.Information("[{0}] CloseConnection - resetting shutdown event", scriptHostName);
                    shutdownEvent.Reset();
                    shutdownEvent.Dispose();
                }

                // If removal fails, the shutdown task is not waited on and the connection is not
                // disposed here.
                if (shChannels.TryRemove(scriptHostName, out var sh))
                {
                    shutdownChannelTask.Wait();
                    sh.Dispose();
                }
                else
                {
                    Log.Error("Could not remove ScriptHost client: {0}", scriptHostName);
                }

                // The ScriptHost process is stopped only when it still runs, after its channel has
                // been handled.
                if (scriptHostConnection.AutoPort.Value.IsProcessRunning())
                {
                    common.StopScriptHost(scriptHostName, serverRuntimeSettings.RunningAsService, scriptHostConnection.AutoPort.Value);
                }
            }
        }

        /// <summary>
        /// Creates a connection to a ScriptHost, or reuses an existing one whose process is still running.
        /// </summary>
        /// <param name="scriptHost">the ScriptHost connection to create</param>
        /// <returns>A connection to a ScriptHost</returns>
        public ScriptHostConnection OpenConnection(string scriptHost)
        {
            lock (sync)
            {
                // A cached connection is returned only while its process is alive; otherwise the
                // stale entry is closed and removed, so GetOrAdd below builds a fresh one.
                if (shChannels.TryGetValue(scriptHost, out var scriptHostChannel))
                {
                    if (scriptHostChannel.AutoPort.Value.IsProcessRunning())
                    {
                        return scriptHostChannel;
                    }

                    Log.Information(
                        "Resetting ScriptHost connection.  Existing connection to scripthost '{0}' exists, but the process (pid: {1}) is not active.",
                        scriptHost,
                        scriptHostChannel.AutoPort.Value.Process?.Id ?? -1);
                    CloseConnection(scriptHost);
                }

                // Because sync is held, the factory runs at most once per name here, even though
                // GetOrAdd by itself can invoke it more than once under contention.
                return shChannels.GetOrAdd(scriptHost, _ =>
                {
                    var retry = 0;
                    IOsChannel scriptHostIOsChannel = null;
                    Export<ScriptHostPort> scriptHostAccessor = null;
                    RtsSettings.script_host_type sh = null;
                    // Tries up to invalid_port_retry_count times, sleeping
                    // invalid_port_retry_interval ms after each invalid port, including the last
                    // one. Example: with a count of 3 and every port invalid, three channels are
                    // created, the first two are torn down at the start of the next pass, and the
                    // third stays assigned.
                    for (; retry < Internal.invalid_port_retry_count; retry++)
                    {
                        // Before another attempt, the previous channel and port export are shut
                        // down and disposed, so only the latest pair survives.
                        if (scriptHostIOsChannel != null)
                        {
                            scriptHostIOsChannel.ShutdownAsync().Wait(Internal.schedulegap_timeout);
                            scriptHostAccessor?.Dispose();
                        }

                        (scriptHostIOsChannel, scriptHostAccessor, sh) = common.RtsScriptHostChannel(scriptHost, serverRuntimeSettings.RunningAsService);
                        if (scriptHostAccessor.Value.ConnectionInfo.IsPortNumberValid())
                        {
                            break;
                        }

                        Log.Error("[{0}] Couldn't create scriptHost connection.. Retrying after {1} ms", scriptHost, Internal.invalid_port_retry_interval);
                        System.Threading.Thread.Sleep(Internal.invalid_port_retry_interval);
                    }

                    // Stays null only when invalid_port_retry_count is zero or less, because each
                    // pass assigns a channel; when every port was invalid, the last channel and
                    // port are used.
                    if (scriptHostIOsChannel == null)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Cannot connect to {0}.", scriptHost));
                    }

                    // The service client wraps the chosen channel. The connection bundles it with
                    // the port export, which its Dispose releases, and with the settings returned
                    // alongside the channel.
                    var rtsClient = common.CreateRtsScriptHostSvcClient(scriptHostIOsChannel);
                    var scriptHostConn = new ScriptHostConnection
                                         {
                        ShClient = rtsClient,
                        AutoPort = scriptHostAccessor,
                        Channel = scriptHostIOsChannel,
                        ScriptHost = sh
                    };
                    return scriptHostConn;
                });
            }
        }

        /// <summary>
        /// Checks to see if a connection is open with a specified ScriptHost
        /// </summary>
        /// <param name="scriptHostName">ScriptHost to check</param>
        /// <returns>True if connected to specified ScriptHost.  False otherwise</returns>
        public bool IsConnectionOpen(string scriptHostName)
        {
            // Reads the dictionary without taking sync, so the answer can change right after it
            // returns, for example during a concurrent CloseConnection.
            return shChannels.ContainsKey(scriptHostName);
        }

        /// <summary>
        /// Holds the client, channel, port export and settings for one ScriptHost. Dispose releases
        /// only the port export; channel shutdown is left to the manager.
        /// </summary>
        public sealed class ScriptHostConnection : IDisposable
        {
            /// <summary>
            /// Gets or sets a client if the RTS ScriptHost service.
            /// </summary>
            public RtsScriptHostSvc.RtsScriptHostSvcClient ShClient { get; set; }

            /// <summary>
            /// Gets or sets a port which the RTS ScriptHost is running on
            /// </summary>
            public Export<ScriptHostPort> AutoPort { get; set; }

            /// <summary>
            /// Gets or sets a communication channel to the RTS ScriptHost service.
            /// </summary>
            public IOsChannel Channel { get; set; }
            /// <summary>
            /// Settings entry for this ScriptHost, as returned alongside the channel by Common.
            /// </summary>
            public RtsSettings.script_host_type ScriptHost { get; set; }

            /// <inheritdoc />
            public void Dispose()
            {
                AutoPort?.Dispose();
            }
        }
    }
}
