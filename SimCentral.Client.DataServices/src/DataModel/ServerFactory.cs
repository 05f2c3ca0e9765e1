using System;
using System.Windows;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.ComponentModel.Composition;
using SimCentral.Client.DataServices.Helpers;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Server Factory - it is used by application that run locally to register implementations of Server functions.
    /// 
    /// This class is used by IRL (which implements Server functions) to register its capabilities.
    /// IBrowse does calls to this class to get instance of registered <see cref="IClientDataAccess"/>, <see cref="IClientDataModel">, SpreadsheetDataServices <see cref="ISpreadsheetDataAccess"/> , NotesDataServices <see cref="INotesDataAccess"/></see> <see cref="IClientCallbacks"/>.
    /// 
    /// When IBrowse is ran with application that implements Server functions (e.g.: Open Lab Task, IRL), it uses instances of those Access and Model classes.
    /// When IBrowse is ran without any applications, default instance is used :-) .
    /// </summary>
    public static class ServerFactory
    {
        /// <summary>
        /// Used by Initialize only when nothing has been registered; Register overloads bypass it.
        /// </summary>
        private static IClientCallbacksFactory clientCallbackFactory = new DefaultClientCallbacksFactory();

        private static IClientDataAccess clientDataAccess;

        private static IClientDataModel clientDataModel;

        private static IClientCallbacks clientCallbacks;

        private static readonly object myLock = new object();

        /// <summary>
        /// Method to set the client callback factory.
        /// </summary>
        /// <param name="newClientCallbackFactory">New factory instance</param>
        public static void SetClientCallbackFactory(IClientCallbacksFactory newClientCallbackFactory)
        {
            // Takes effect only for instances created after the call; the current registration is
            // not rebuilt, though a Reset before the next getter causes a rebuild.
            clientCallbackFactory = newClientCallbackFactory;
        }

        /// <summary>
        /// Property that returns instance of <see cref="IClientDataAccess">IClientDataAccess</see>.
        /// Initializes the <see cref="IClientDataAccess"/> and <see cref="IClientDataModel"/> instances on first call if is not called before.
        /// </summary>
        [CLSCompliant(false)]
        public static IClientDataAccess ClientDataAccess
        {
            get
            {
                lock (myLock)
                {
                    // Runs under myLock, so concurrent first calls create only one set of
                    // instances.
                    Initialize();

                    return clientDataAccess;
                }
            }
        }

        /// <summary>
        /// Property that returns instance of <see cref="IClientDataModel">IClientDataModel</see>.
        /// Initializes the <see cref="IClientDataAccess"/> and <see cref="IClientDataModel"/> instances on first call if is not called before.
        /// </summary>
        [CLSCompliant(false)]
        public static IClientDataModel ClientDataModel
        {
            get
            {
                lock (myLock)
                {
                    Initialize();

                    return clientDataModel;
                }
            }
        }

        /// <summary>
        /// Initialize method that is called in getters of <see cref="ClientDataAccess"/> and <see cref="ClientDataModel"/>.
        /// </summary>
        private static void Initialize()
        {
            // Only clientDataAccess is tested; after Reset all three are null, so the next getter
            // builds a fresh set.
            if (clientDataAccess == null)
            {
                var clientDataAccessInstance = new ClientDataAccess();
                var clientDataModelInstance = new ClientDataModel(clientDataAccessInstance);
                var clientCallbacksInstance = clientCallbackFactory.Create(clientDataModelInstance);
                // Goes through the public Register so the default instances also get callbacks
                // attached and are exported to the container.
                Register(clientDataAccessInstance, clientDataModelInstance, clientCallbacksInstance);
            }
        }

        /// <summary>
        /// Does not detach callbacks from the old access instance or remove earlier exports from
        /// the composition container.
        /// </summary>
        public static void Reset()
        {
            lock (myLock)
            {
                clientDataAccess = null;
                clientDataModel = null;
                clientCallbacks = null;
            }

            IDataAndIBrowseAttributes.BrowseItemAttributes.Reset();
        }

        [CLSCompliant(false)]
        public static void Register(IClientDataAccess access, IClientDataModel model)
        {
            // This overload always uses ClientCallbacks, ignoring the factory set by
            // SetClientCallbackFactory.
            var callbacks = new ClientCallbacks(model);
            Register(access, model, callbacks);
        }

        [CLSCompliant(false)]
        public static void Register(IClientDataAccess access, IClientDataModel model, IClientCallbacks callback)
        {
            if (access == null)
                throw new ArgumentNullException("access");
            if (model == null)
                throw new ArgumentNullException("model");
            if (callback == null)
                throw new ArgumentNullException("callback");
            // Register re-enters myLock when called from Initialize, which is allowed because C#
            // lock is reentrant on the same thread.
            lock (myLock)
            {
                clientDataAccess = access;
                clientDataModel = model;
                clientCallbacks = callback;

                // At this point, we have enough info to setup all callbacks and client state.
                // this must happen before the first call to a server method.
                access.AttachCallbacks(clientCallbacks);

                // With no ServiceProvider or no CompositionContainer, the instances are stored but
                // not exported; no error is raised.
                if (ServiceProvider.Instance != null)
                {
                    var compositionContainer = ServiceProvider.Instance.GetService<CompositionContainer>();
                    if (compositionContainer != null)
                    {
                        var batch = new CompositionBatch();
                        // One access object is exported under several contracts, so parts
                        // importing any of these interfaces share the same instance.
                        batch.AddExportedValue(clientDataAccess);
                        batch.AddExportedValue<ISimulationDataAccess>(clientDataAccess);
                        batch.AddExportedValue(clientDataAccess.SlateDataAccess);
                        batch.AddExportedValue<IRoleDataAccess>(clientDataAccess);
                        batch.AddExportedValue<ILibraryDataAccess>(clientDataAccess);
                        batch.AddExportedValue<IHelpDataAccess>(clientDataAccess);
                        batch.AddExportedValue<IUnitOfWorkDataAccess>(clientDataAccess);
                        batch.AddExportedValue(clientDataModel);
                        // Registering a second time composes another batch, so the container may
                        // hold several exports for a contract.
                        compositionContainer.Compose(batch);
                    }
                }
            }
        }
    }
}
