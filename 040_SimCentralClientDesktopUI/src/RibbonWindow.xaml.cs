using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Infragistics.Windows.Ribbon;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.Shell.View;

namespace SimCentral.Client.DesktopUI
{
    /// <summary>
    /// The main window (App's StartupUri): composes the client's parts (MefBootstrap, from the
    /// MefPartsAssemblies of app.config), then shows the ribbon with the exported tabs and groups
    /// and 047's main layout, whose Loaded publishes the ApplicationReadyEvent that connects the
    /// client.
    /// </summary>
    public partial class RibbonWindow : XamRibbonWindow
    {
        public RibbonWindow()
        {
            MefBootstrap.InitializeMef();
            var container = ServiceProvider.GetService<CompositionContainer>(ServiceProvider.Instance);
            // Dialogs the parts open are owned by the main window; the connection's UI imports it
            // by the name "RibbonWindow".
            container.ComposeExportedValue<Window>(this);
            container.ComposeExportedValue<Window>("RibbonWindow", this);

            this.InitializeComponent();

            this.Ribbon.PopulateExtensions(container);
            this.MainLayoutHost.Content = new MainLayoutView();
        }
    }
}
