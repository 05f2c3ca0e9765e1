/*
 * Starts monitoring after the client connects: the constructor subscribes to the client-connected
 * message, and each time it arrives the handler sets up monitoring of the data model's simulation
 * templates, then of the databank repository.
 */
using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Messaging;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.Events;

namespace SimCentral.Client.Shell.OnStartupServices
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [OnStartupService]
    public class ActWhenClientConnected : IDisposable
    {
        [ImportingConstructor]
        public ActWhenClientConnected(IMessageBus messageBus, IMonitoringService monitoringService, ILibraryComponentBankRepository bankRepository, IServiceProvider serviceProvider)
        {
            messageBus.Subscribe<ClientConnectedEvent>(_ =>
            {
                // The data model is resolved from the service provider inside the handler, so the
                // lookup happens when the event arrives, not at construction.
                monitoringService.SetupMonitorForSimulationTemplates(ServiceProvider.GetService<IClientDataModel>(serviceProvider).SimulationTemplates);

                monitoringService.SetupMonitorForDatabanks(bankRepository);
            });
        }

        public void Dispose()
        {
        }
    }
}
