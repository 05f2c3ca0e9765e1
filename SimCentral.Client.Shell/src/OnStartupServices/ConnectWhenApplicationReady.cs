/*
 * Starts the client connection once the application is ready: the constructor subscribes to the
 * application-ready message, and when it arrives the handler resolves the connection manager from
 * the service provider at that moment and asks it to connect the client.
 */
using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Messaging;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.Shell.Helpers;

namespace SimCentral.Client.Shell.OnStartupServices
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [OnStartupService]
    public sealed class ConnectWhenApplicationReady : IDisposable
    {
        [ImportingConstructor]
        public ConnectWhenApplicationReady(IMessageBus messageBus, IServiceProvider serviceProvider)
        {
            messageBus.Subscribe<ApplicationReadyEvent>(_ =>
            {
                var connectionManager = ServiceProvider.GetService<IConnectionManager>(serviceProvider);
                connectionManager.TriggerConnectClient();
            });
        }

        public void Dispose()
        {
            // nothing to do for now
        }
    }
}
