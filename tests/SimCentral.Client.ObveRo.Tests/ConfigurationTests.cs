/*
 * Builds one preferences object and one connection manager, shares them between a ribbon tab and
 * the configuration view model, then sets a service location and runs Connect. It checks three
 * results: the tab reports a connection, the location is stored in preferences, and the folder
 * exists.
 */
using System;
using System.IO;
using Moq;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Connect;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ObveRo.Service;
using SimCentral.Client.ObveRo.ViewModel;
using SimCentral.Client.Test.API;
using Xunit;

namespace SimCentral.Client.ObveRo.Tests
{
    /// <summary>
    /// The add-in's Configuration pane (ObveRoConfigurationView over its view model): the service location given there
    /// is the one the ribbon tab's connection connects to (the integration service's stand-in, a folder).
    /// </summary>
    public class ConfigurationTests
    {
        [Fact]
        public void TheServiceLocationGivenInTheConfigurationLetsItsConnectConnect()
        {
            // The GUID in "N" format is 32 hex digits with no hyphens, so each run gets its own
            // path. The folder is not created beforehand, so the last assertion shows that
            // connecting creates it.
            string store = Path.Combine(Path.GetTempPath(), "obvero-" + Guid.NewGuid().ToString("N"));
            var preferences = new MelnovoAddinPreferences();
            var connection = new MelnovoConnectionManager(preferences, Mock.Of<IAVEVAConnect>());
            var tab = new MelnovoRibbonTabViewModel(Mock.Of<ISharedPaneManagerServices>(), preferences, connection);
            // The Lazy hands back the same tab built above, so the tab whose IsConnected is
            // checked is the one the configuration reaches.
            var configuration = new ObveRoConfigurationViewModel(preferences, connection, Mock.Of<IAVEVAConnect>(), new Lazy<MelnovoRibbonTabViewModel>(() => tab),
                new DummyDispatcherInvoke(), Mock.Of<IDisplayMessageService>());
            try
            {
                configuration.PrivateServiceLocation = store;
                configuration.ConnectCommand.Execute(null);

                Assert.True(tab.IsConnected);
                Assert.Equal(store, preferences.PrivateServiceLocation);
                Assert.True(Directory.Exists(store));
            }
            finally
            {
                // The cleanup is guarded because the folder exists only if connecting got far
                // enough to create it; the recursive delete removes anything written inside.
                if (Directory.Exists(store))
                {
                    Directory.Delete(store, true);
                }
            }
        }
    }
}
