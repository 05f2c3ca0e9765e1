/*
 * Shows license errors reported by the flowsheet's simulation as information message boxes.
 * Initialize hooks a property-changed handler onto the simulation. The handler takes the error
 * from the sender and passes it to the display service. Dispose detaches the handler, so it relies
 * on Initialize having run first.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    #region SimSessionLicenseStatusNotification

    /// <summary>
    /// This plugin listens for license errors reported by the active simulation and shows each one to the user.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class LicenseNotificationPluginViewModel : ISimEditorPlugin
    {
        #region Fields

        private readonly IDisplayMessageService displayMessageService;
        /// <summary>
        /// True while a message is being displayed; a LastLicenseError change raised during that
        /// time is ignored rather than opening a second message.
        /// </summary>
        private bool showing;
        private ISimulationEditorDiagramViewModel viewModel;

        #endregion

        #region Constructor

        /// <summary>Initializes a new instance of the <see cref="LicenseNotificationPluginViewModel"/> class.</summary>
        /// <param name="displayMessageService">The display message service.</param>
        [ImportingConstructor]
        public LicenseNotificationPluginViewModel(IDisplayMessageService displayMessageService)
        {
            Extensions.ThrowIfNullArgument(displayMessageService, "displayMessageService");

            this.displayMessageService = displayMessageService;
        }

        #endregion

        void ISimEditorPlugin.Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel inViewModel)
        {
            this.viewModel = inViewModel;
            this.viewModel.Flowsheet.Sim.SetExternalSubscriptionPropertyChangedEvent(ActiveSimulationPropertyChanged);
        }

        private void ActiveSimulationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName != nameof(ILicenseErrorIDataConsumer.LastLicenseError)) { return; }
            if(showing) { return; }
            try
            {
                showing = true;
                // The sender is cast to ILicenseErrorIDataConsumer, so an event from any other
                // sender type throws InvalidCastException here.
                var message = ((ILicenseErrorIDataConsumer) sender).PopLastLicenseError();
                this.displayMessageService.DisplayMessage(message, DataServices.Exceptions.LicenseErrorFaultException.Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            finally
            {
                // Reset in finally so that a failing display call does not leave the flag set and
                // silence every later license error.
                showing = false;
            }
        }

        #region IDispose interface implementation

        public void Dispose()
        {
            // Reads viewModel, which only Initialize sets; calling Dispose before Initialize
            // throws NullReferenceException.
            this.viewModel.Flowsheet.Sim.PropertyChanged -= this.ActiveSimulationPropertyChanged;
        }
        #endregion
    }

    #endregion
}
