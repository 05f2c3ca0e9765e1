/*
 * Composes small MEF catalogs of real start-up parts, adding mocks as exported values, then checks
 * which "OnStartup" exports and services come out and how they act. The last test loads every
 * assembly named in the program's config and looks for exactly-one imports that more than one
 * export could fill. Each container is thread-safe and disposed at the end of its test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using System.Xml.Linq;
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
                // The contract comes from the argument's static type, here IServiceProvider.
                batch.AddExportedValue(new Mock<IServiceProvider>().Object);
                // Registered by 039's ServerFactory, and 047's SharedPaneManagerService (a WPF part).
                batch.AddExportedValue(new Mock<IClientDataModel>().Object);
                // (an export the handler takes lazily: its type names WPF parts Mono doesn't have)
                var paneServices = typeof(ISharedPaneManagerServices);
                // MEF matches an import on both the contract name and the type-identity metadata,
                // so both are set by hand. The value function returns null and runs only if the
                // import is read.
                batch.AddExport(new Export(AttributedModelServices.GetContractName(paneServices),
                    new Dictionary<string, object> { [CompositionConstants.ExportTypeIdentityMetadataName] = AttributedModelServices.GetTypeIdentity(paneServices) },
                    () => null));
                // Compose adds the batch; the parts themselves are made only when their values are
                // asked for below.
                container.Compose(batch);

                // Reading the values creates the parts, and the handler is in the list only if its
                // imports could all be met.
                Assert.Contains(container.GetExportedValues<IDisposable>("OnStartup"), p => p is NotificationMessageHandler);
                // In this catalog DisplayMessageService is the only part that can answer
                // IDisplayMessageService.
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
                // The data model is reached through the service provider mock, not as an export.
                services.Setup(s => s.GetService(typeof(IClientDataModel))).Returns(dataModel.Object);
                var batch = new CompositionBatch();
                batch.AddExportedValue(services.Object);
                batch.AddExportedValue(monitoring.Object);
                container.Compose(batch);

                // The part is created here, before the event is published on the same container's
                // bus.
                Assert.Contains(container.GetExportedValues<IDisposable>("OnStartup"), p => p is ActWhenClientConnected);
                // MessageBus is shared by default, so this is the same bus instance the part
                // imported.
                container.GetExportedValue<IMessageBus>().Publish(new ClientConnectedEvent());

                // The repository is shared too, so the verify checks the monitor was set up for
                // the very object the part holds.
                var databanks = container.GetExportedValue<ILibraryComponentBankRepository>();
                monitoring.Verify(m => m.GenericSetupMonitorForObject(databanks, IBrowseMonitors.PhysicalPropRepositoryBanks));
            }
        }
    
        [Fact]
        public void AServerErrorIsShownInTheConnectionWindowWithItsExitButton()
        {
            var ui = new Mock<IConnectionManagerUi>();
            var services = new Mock<IServiceProvider>();
            services.Setup(s => s.GetService(typeof(IConnectionManagerUi))).Returns(ui.Object);
            using (var container = new CompositionContainer(new TypeCatalog(typeof(DisplayMessageService)), true))
            {
                // DisplayMessageService finds the connection UI through this provider, via the
                // GetService setup above.
                container.ComposeExportedValue(services.Object);

                // The test thread's own dispatcher is passed in.
                container.GetExportedValue<IDisplayMessageService>().DisplayServerErrorMessage(Dispatcher.CurrentDispatcher, "Lost", "Connection Error", "Exit");

                // The three strings must reach the connection UI unchanged.
                ui.Verify(u => u.ShowServerErrorMessage("Lost", "Connection Error", "Exit"), Times.Once);
            }
        }

        /// <summary>
        /// The parts of the assemblies the program composes (its app.config's MefPartsAssemblies;
        /// the types Mono can load, which leaves out most WPF views): no import of one export finds
        /// two in the catalog.
        /// </summary>
        [Fact]
        public void NoSingleImportOfTheProgramsPartsHasTwoExports()
        {
            // Reads the ';'-separated assembly names from the "MefPartsAssemblies" add entry in
            // DesktopUI.config; Single throws if that key is missing or repeated.
            var names = (string)XDocument.Load("DesktopUI.config").Descendants("add")
                .Single(a => (string)a.Attribute("key") == "MefPartsAssemblies").Attribute("value");
            var types = new List<Type>();
            foreach (var name in names.Split(';'))
            {
                try
                {
                    // Any load failure other than ReflectionTypeLoadException fails the test.
                    types.AddRange(Assembly.Load(name).GetTypes());
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // The exception's Types holds the types that did load, with null for those
                    // that failed, so the non-null ones let the check go on over partial
                    // assemblies.
                    types.AddRange(ex.Types.Where(t => t != null));
                }
            }

            // Only types that make a part definition with at least one export go into the catalog.
            var catalog = new TypeCatalog(types.Where(IsLoadablePart));
            // Only ExactlyOne imports count, since for those two matching exports make composition
            // fail. Distinct reports each contract name once.
            var duplicates = catalog.Parts
                .SelectMany(p => p.ImportDefinitions.Where(i => i.Cardinality == ImportCardinality.ExactlyOne))
                .Where(i => catalog.GetExports(i).Count() > 1)
                .Select(i => i.ContractName).Distinct();
            Assert.Empty(duplicates);
        }

        /// <summary>
        /// CreatePartDefinition can throw for types whose attributes or member types can't be
        /// resolved; such types, and types with no exports, are left out.
        /// </summary>
        private static bool IsLoadablePart(Type type)
        {
            try
            {
                var definition = AttributedModelServices.CreatePartDefinition(type, null);
                return definition.ImportDefinitions.All(i => i != null) && definition.ExportDefinitions.Any();
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
