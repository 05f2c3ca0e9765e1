/*
 * Gives each fixture a private copy of the shipped settings and sequences and an RTS server client
 * built on it. The copied settings get a unique event namespace and a "second" server entry cloned
 * from "default". Environment variables are set, and ContainerSettings is pointed at the copied
 * files before CommonContext.Initialize, so the composition reads them. Dispose closes the
 * channel, stops the default server, disposes the container and deletes the folder.
 */
using System;
using System.Composition.Hosting;
using System.IO;
using Newtonsoft.Json.Linq;
using RtsTaskCommon;
using SimCentral.Rts.Shared.Container;
using Simcentralrts;

namespace RtsServer.Tests
{
    /// <summary>
    /// A copy of the shipped settings and sample sequence in a folder of its own, and an RTS server
    /// started on it the way RtsTool starts one (Common.RtsServerChannel).
    /// </summary>
    public sealed class RtsServerFixture : IDisposable
    {
        private readonly IOsChannel channel;

        public RtsServerFixture()
        {
            // The GUID keeps concurrent or leftover fixture folders apart.
            Root = Path.Combine(Path.GetTempPath(), "RtsServerTests_" + Guid.NewGuid().ToString("N"));
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            CopyDirectory(Path.Combine(bin, "Settings"), Path.Combine(Root, "Settings"));
            CopyDirectory(Path.Combine(bin, "Sequences"), Path.Combine(Root, "Sequences"));

            // Event names of their own, so no other RTS server on this machine answers; and a second
            // server to stop.
            JObject internalSettings = JObject.Parse(File.ReadAllText(InternalSettingsPath));
            internalSettings["event_ns"] = "RtsServerTests" + Guid.NewGuid().ToString("N");
            File.WriteAllText(InternalSettingsPath, internalSettings.ToString());
            JObject rtsSettings = JObject.Parse(File.ReadAllText(RtsSettingsPath));
            // DeepClone makes the "second" entry a separate copy of the "default" one.
            rtsSettings["rts_servers"]["second"] = rtsSettings["rts_servers"]["default"].DeepClone();
            File.WriteAllText(RtsSettingsPath, rtsSettings.ToString());

            // Under Mono Environment.UserInteractive is false: the servers started must run as processes.
            Environment.SetEnvironmentVariable("RTSSERVER_FORCE_RUN_AS_PROCESS", "1");
            // Instance files go under Root, so Dispose removes them with the folder.
            Environment.SetEnvironmentVariable("SC_INSTANCESDIR", Path.Combine(Root, "Instances"));

            Container = Composition.CreateCompositionContext(Composition.ReferencedAssemblies);
            ContainerSettings containerSettings = Container.GetExport<ContainerSettings>();
            containerSettings.AppName = "RtsServer.Tests";
            containerSettings.RtsSettingsFilePath = RtsSettingsPath;
            // Both paths must be set before Initialize below, so the container reads the copied
            // files.
            containerSettings.InternalSettingsFilePath = InternalSettingsPath;
            Container.GetExport<CommonContext>().Initialize(false);
            Common = Container.GetExport<Common>();
            // The channel is kept in a field so Dispose can shut it down before the server is
            // stopped.
            channel = Common.RtsServerChannel(null);
            Client = Common.CreateRtsServerSvcClient(channel);
        }

        public string Root { get; }

        public string RtsSettingsPath => Path.Combine(Root, "Settings", "RtsSettings.json");

        public string InternalSettingsPath => Path.Combine(Root, "Settings", "InternalSettings.json");

        /// <summary>
        /// Server state files live under Root/State; ReadSequenceState parses sequence_state.json
        /// from there.
        /// </summary>
        public string StatePath(string fileName) => Path.Combine(Root, "State", fileName);

        public CompositionHost Container { get; }

        public Common Common { get; }

        public RtsServerSvc.RtsServerSvcClient Client { get; }

        public JObject ReadSequenceState() => JObject.Parse(File.ReadAllText(StatePath("sequence_state.json")));

        public void Dispose()
        {
            channel.ShutdownAsync().Wait();
            // Only the "default" server is stopped here.
            Common.StopServer("default", true);
            Container.Dispose();
            Directory.Delete(Root, true);
        }

        private static void CopyDirectory(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // The relative path is cut after the source root and its separator: from
                // "/bin/Settings" and file "/bin/Settings/a/b.json" it gives "a/b.json", copied to
                // to/a/b.json. The source must not end in a separator.
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // Copying without overwrite relies on Root being new, where no target exists yet.
                File.Copy(file, target);
            }
        }
    }
}
