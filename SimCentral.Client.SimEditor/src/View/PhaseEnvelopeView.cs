using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition.Hosting;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.PhaseEnvelope;

using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.View.Helpers;

using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.ThermoDiagrams;
using Ixvoto.Utilities;

namespace SimCentral.Client.SimEditor.View
{
    [HelpReferenceMapping("PhaseEnvelopeView", "#908231", "Configure a Phase Envelope")]
    public partial class PhaseEnvelopeView : UserControl
    {
        #region Fields
        /// <summary>
        /// Held as Lazy exports so the service instances are only created when first used.
        /// </summary>
        private Lazy<IClientDataModel> clientDataModel;
        private CompositionContainer compositionContainer;
        private Lazy<IMonitoringService> monitoringService;
        private ThermoDiagramController phaseEnvelopeController;
        #endregion
        #region Constructor and Initialization
        /// <summary>
        /// Constructor of the Phase Envelope UserControl class.
        /// </summary>
        public PhaseEnvelopeView()
        {
            InitializeComponent();
            InitializeServices();
            NextGenHelpPageRouting.SetHelpPage(this, "PhaseEnvelopeView");

            // Register events.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(PhaseEnvelopeDataContextChanged);

        }


        /// <summary>
        /// Pulls all of the required services for the Editor Phase Envelope
        /// </summary>
        private void InitializeServices()
        {
            // The container comes from the global service provider, so this view can only be built
            // after that provider has registered a CompositionContainer.
            compositionContainer = ServiceProvider.Instance.GetService<CompositionContainer>();
            compositionContainer.ThrowIfNullArgument("compositionContainer");

            clientDataModel = compositionContainer.GetExport<IClientDataModel>();

            monitoringService = compositionContainer.GetExport<IMonitoringService>();
            // GetExport can throw when there is no matching export. This null check is an extra
            // guard that stops the view from being built without either service.
            if (clientDataModel == null || monitoringService == null)
            {
                throw new InvalidOperationException();
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Data context change event handler which creates or disposes the phase envelope controller.
        /// </summary>
        private void PhaseEnvelopeDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // The cast throws InvalidCastException if the DataContext is anything other than
                // an IPhaseEnvelopeViewModel.
                IPhaseEnvelopeViewModel vm = (IPhaseEnvelopeViewModel)this.DataContext;
                IPhaseEnvelope phaseEnvelope = vm.PhaseEnvelope;
                // A new controller is built on each non-null DataContext change. The previous
                // controller is disposed first, so this field only ever holds the latest one.
                if (phaseEnvelopeController != null)
                {
                    phaseEnvelopeController.Dispose();
                }
                phaseEnvelopeController = new PhaseEnvelopeController(this.tabControl, phaseEnvelope);
            }
            else
            {
                // Only a null DataContext reaches this branch, which assumes a controller already
                // exists. Clearing the context before any non-null value was set would throw here.
                phaseEnvelopeController.Dispose();
                phaseEnvelopeController = null;
            }
        }
        #endregion
    }
}
