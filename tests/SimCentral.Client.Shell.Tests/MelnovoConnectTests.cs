/*
 * Starts a pipe server in this process that serves the Connect legacy messages, and publishes its
 * unique pipe name through MELNOVO_CONNECT_AUTH_PIPE. A MEF container then composes
 * MelnovoConnect, the add-in's connection manager and preferences. The test sets the service-token
 * mode and checks that connecting fails until a solution token is kept through IAVEVAConnect, and
 * succeeds after. The refresh token storage "AIS" is cleared before the test and again in Dispose.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Melnovo.Connect.Sdk.Authentication.Legacy.Settings;
using Melnovo.Connect.Sdk.Authentication.Legacy.TokenHandler;
using Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage;
using Melnovo.Connect.Sdk.Core;
using Melnovo.Connect.Sdk.Daemon.Factories;
using Melnovo.Connect.Sdk.Daemon.Legacy;
using Melnovo.Connect.Sdk.Pipe;
using SimCentral.Client.IUIServices.Connect;
using SimCentral.Client.ObveRo.Model;
using SimCentral.Client.ObveRo.Resources;
using SimCentral.Client.ObveRo.Service;
using SimCentral.Client.Shell.Connect;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// The integration add-in's connection composed with the client's MELNOVO Connect part; the Connect daemon's
    /// handlers serve its pipe in this process (Mono's WPF dispatcher can't run the daemon's own loop here).
    /// </summary>
    public class MelnovoConnectTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "melnovo-connect-" + Guid.NewGuid().ToString("N"));
        private readonly PipeServer daemon;

        public MelnovoConnectTests()
        {
            string pipeName = "melnovo-connect-tests-" + Guid.NewGuid().ToString("N");
            // The environment variable is process-wide; the GUID keeps each instance's pipe name
            // unique.
            System.Environment.SetEnvironmentVariable("MELNOVO_CONNECT_AUTH_PIPE", pipeName);
            var settingsHandler = new SettingsHandler();
            daemon = new PipeServer(pipeName, new PipeServerOptions(), new IPipeMessageHandler[]
            {
                new LegacyMessageHandler(settingsHandler, new TokenHandlerFactory(settingsHandler), new ConnectionHandler(new ConnectionFactory(new RefreshTokenStorageFactory(), null)),
                    new RefreshTokenStorageFactory(), new DefaultConnectLogger(), null)
            });
        }

        public void Dispose()
        {
            daemon.Dispose();
            // Wait blocks until the stored "AIS" token is deleted, so no token carries over to
            // another test.
            new ProgramDataRefreshTokenStorage("AIS").DeleteAsync().Wait();
            if (Directory.Exists(folder))
            {
                // The folder is only deleted if it exists, since connecting may not have created
                // it.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheServiceTokenConnectionWaitsForTheSolutionTokenKeptThroughConnect()
        {
            // Clearing the token first makes sure none is left from an earlier run, so the first
            // connect has none to find.
            new ProgramDataRefreshTokenStorage("AIS").DeleteAsync().Wait();
            // The container resolves the interfaces asked for below from these three types.
            var catalog = new TypeCatalog(typeof(MelnovoConnect), typeof(MelnovoConnectionManager), typeof(MelnovoAddinPreferences));
            using (var container = new CompositionContainer(catalog))
            {
                var preferences = container.GetExportedValue<IMelnovoAddinPreferences>();
                preferences.ServerConnection = ServerConnectionType.MelnovoConnectWithServiceToken;
                preferences.PrivateServiceLocation = folder;
                var connection = container.GetExportedValue<IMelnovoConnectionManager>();

                // With no solution token kept, connecting throws, carrying the resource message,
                // and leaves the connection unconnected.
                var error = Assert.Throws<InvalidOperationException>(() => connection.ConnectDisconnect());
                Assert.Equal(ObveRoResources.SolutionTokenMissingMessage, error.Message);
                Assert.False(connection.IsConnected);

                // The token is kept under "AIS", the same name whose storage is cleared, after
                // which the same call connects.
                container.GetExportedValue<IAVEVAConnect>().SetSolutionToken("AIS", "solution-token");
                connection.ConnectDisconnect();
                Assert.True(connection.IsConnected);
            }
        }
    }
}
