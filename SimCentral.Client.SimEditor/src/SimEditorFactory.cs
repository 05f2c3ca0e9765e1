using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace SimCentral.Client.SimEditor
{
    /// <summary>
    /// Simulation editor factory producing editors and viewmodels on demand
    /// </summary>
    [Export(typeof(ISimulationEditorFactory))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class SimEditorFactory : ISimulationEditorFactory, IDisposable
    {
        /// <summary>
        /// The simulation editor viewmodel plug-ins that are loaded using MEF
        /// </summary>
        List<ExportLifetimeContext<Interfaces.ISimEditorPlugin>> plugins;

        /// <summary>
        /// The message bus to which the simulation editing interface publishes messages
        /// </summary>
        readonly IMessageBus messageBus;

        /// <summary>
        /// The imported SimEditorPlugins that will be activated on demand
        /// </summary>
        readonly IEnumerable<ExportFactory<Interfaces.ISimEditorPlugin>> pluginFactories;

        /// <summary>
        /// The application resource dictionary used to pass to the editor view
        /// </summary>
        readonly IDictionary applicationResources;

        /// <summary>
        /// create a new editor factory with the given message bus publisher
        /// </summary>
        [ImportingConstructor]
        public SimEditorFactory(
            IMessageBus messageBus,
            [ImportMany] IEnumerable<ExportFactory<Interfaces.ISimEditorPlugin>> pluginFactories)
            : this(messageBus, pluginFactories, Application.Current.Resources)
        {
        }

        /// <summary>
        /// Takes the resource dictionary directly instead of reading it from the running WPF
        /// application.
        /// </summary>
        public SimEditorFactory(
            IMessageBus messageBus,
            [ImportMany] IEnumerable<ExportFactory<Interfaces.ISimEditorPlugin>> pluginFactories,
            IDictionary applicationResources)
        {
            messageBus.ThrowIfNullArgument(nameof(messageBus));

            pluginFactories.ThrowIfNullArgument(nameof(pluginFactories));

            applicationResources.ThrowIfNullArgument(nameof(applicationResources));

            this.pluginFactories = pluginFactories;
            this.messageBus = messageBus;
            this.applicationResources = applicationResources;

            plugins = new List<ExportLifetimeContext<Interfaces.ISimEditorPlugin>>();
        }

        public ICanvasEditor CreateView()
        {
            return new View.SimEditorView();
        }

        /// <summary>
        /// The graphical flowsheet and navigation service are passed on without a null check.
        /// </summary>
        public ISimulationEditorViewModel CreateViewModel(IFlowsheet flowsheet, IGraphicalFlowsheet graphicalFlowsheet, 
            ICanvasEditor editor, IClientDataModel dataModel, INavigationService navigationService)
        {
            flowsheet.ThrowIfNullArgument(nameof(flowsheet));

            editor.ThrowIfNullArgument(nameof(editor));

            dataModel.ThrowIfNullArgument(nameof(dataModel));

            // The editor must be the concrete sim editor view produced by CreateView; any other
            // ICanvasEditor is rejected below.
            var view = editor as View.ISimEditorView;

            if (view == null)
            {
                throw new ApplicationException("sim editor view is null");
            }

            // Each call creates a new set of plug-in instances through its own export lifetime
            // context, so two view models never share plug-ins.
            var plugins = pluginFactories.Select(a => a.CreateExport()).ToArray();

            // The contexts are kept so that Dispose can release the plug-ins; without this they
            // would stay alive for the lifetime of the container.
            this.plugins.AddRange(plugins);

            var viewModel = new ViewModel.SimEditorViewModel(flowsheet, graphicalFlowsheet, plugins.Select(plugin => plugin.Value),
                applicationResources, dataModel, messageBus, navigationService);

            // The canvas is set up only after the view model holds its plug-ins, so they can take
            // part in that initialisation.
            viewModel.InitializeCanvas(view);

            return viewModel;
        }

        #region IDisposable Interface

        public void Dispose()
        {
            // A null list marks the factory as already disposed, so a repeated Dispose call does
            // nothing.
            if (plugins != null)
            {
                foreach (var plugin in plugins)
                {
                    plugin.Dispose();
                }

                plugins.Clear();
                // After disposal a further CreateViewModel call would fail when it adds to the
                // list.
                plugins = null;
            }
        }

        #endregion 
    }
}
