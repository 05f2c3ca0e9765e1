/*
 * Switches a XamDataGrid's record container generation to LazyLoad when the user preferences
 * disable mini-inspector virtualization; otherwise the grid keeps its own mode.
 */
using System;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.DataServices.Interfaces;
namespace SimCentral.Client.View.Behaviors
{
    public class VirtualizationBehavior : Behavior<XamDataGrid>
    {
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// The parameterless form resolves the client data model from the shared service provider.
        /// </summary>
        public VirtualizationBehavior() : this(Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<IClientDataModel>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance))
        {
        }

        public VirtualizationBehavior(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            RegisterEvents();
        }

        protected override void OnDetaching()
        {
            UnRegisterEvents();
            base.OnDetaching();
        }

        private void RegisterEvents()
        {
            AssociatedObject.Initialized += AssociatedObjectInitialized;
        }

        private void AssociatedObjectInitialized(object sender, EventArgs e)
        {
            // The flag is read only when the grid raises Initialized, so changing it later does
            // not affect a grid that has already initialized.
            if(clientDataModel.Preferences.IsMiniInspectorVirtualizationDisabled)
            {
                AssociatedObject.RecordContainerGenerationMode = ItemContainerGenerationMode.LazyLoad;
            }
        }

        private void UnRegisterEvents()
        {
            AssociatedObject.Initialized -= AssociatedObjectInitialized;
        }
    }
}
