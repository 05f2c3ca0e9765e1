using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using Ixvoto.Utilities.Messaging;
using Moq;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shell.Base.View;
using SimCentral.Client.Shell.Helpers;
using SimCentral.Client.Shell.OnStartupServices;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// The start-up parts as MefBootstrap builds them (a container that leaves out a part whose
    /// imports have no export, then the "OnStartup" exports): the notification handler is built
    /// with the shell's message service.
    /// </summary>
    public class StartupCompositionTests
    {
        [Fact]
        public void TheNotificationHandlerStartsWithTheShellsMessageService()
        {
            var catalog = new TypeCatalog(typeof(NotificationMessageHandler), typeof(MissingModelTypesService),
                typeof(DisplayMessageService), typeof(MessageBus));
            using (var container = new CompositionContainer(catalog, true))
            {
                var batch = new CompositionBatch();
                batch.AddExportedValue(new Mock<IServiceProvider>().Object);
                // Registered by 039's ServerFactory, and 047's SharedPaneManagerService (a WPF part).
                batch.AddExportedValue(new Mock<IClientDataModel>().Object);
                // (an export the handler takes lazily: its type names WPF parts Mono doesn't have)
                var paneServices = typeof(ISharedPaneManagerServices);
                batch.AddExport(new Export(AttributedModelServices.GetContractName(paneServices),
                    new Dictionary<string, object> { [CompositionConstants.ExportTypeIdentityMetadataName] = AttributedModelServices.GetTypeIdentity(paneServices) },
                    () => null));
                container.Compose(batch);

                Assert.Contains(container.GetExportedValues<IDisposable>("OnStartup"), p => p is NotificationMessageHandler);
                Assert.IsType<DisplayMessageService>(container.GetExportedValue<IDisplayMessageService>());
            }
        }

        [Fact]
        public void TheConnectedActionStartsWithTheDatabanksAndMonitorsThemOnConnect()
        {
            var catalog = new TypeCatalog(typeof(ActWhenClientConnected), typeof(LibraryComponentBankRepository), typeof(MessageBus));
            using (var container = new CompositionContainer(catalog, true))
            {
                var monitoring = new Mock<IMonitoringService>();
                var dataModel = new Mock<IClientDataModel>();
                var services = new Mock<IServiceProvider>();
                services.Setup(s => s.GetService(typeof(IClientDataModel))).Returns(dataModel.Object);
                var batch = new CompositionBatch();
                batch.AddExportedValue(services.Object);
                batch.AddExportedValue(monitoring.Object);
                container.Compose(batch);

                Assert.Contains(container.GetExportedValues<IDisposable>("OnStartup"), p => p is ActWhenClientConnected);
                container.GetExportedValue<IMessageBus>().Publish(new ClientConnectedEvent());

                var databanks = container.GetExportedValue<ILibraryComponentBankRepository>();
                monitoring.Verify(m => m.GenericSetupMonitorForObject(databanks, IBrowseMonitors.PhysicalPropRepositoryBanks));
            }
        }
    }
}
