using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Windows;
using Infragistics.Windows.Ribbon;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.Shell.Helpers;
using SimCentral.Client.Shell.MenuBar;
using SimCentral.Client.Shell.Resources;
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
        private readonly RibbonWindowHelper ribbonWindowHelper;

        public RibbonWindow()
        {
            MefBootstrap.InitializeMef();
            var container = ServiceProvider.GetService<CompositionContainer>(ServiceProvider.Instance);
            // Dialogs the parts open are owned by the main window; the connection's UI imports it
            // by the name "RibbonWindow".
            container.ComposeExportedValue<Window>(this);
            container.ComposeExportedValue<Window>("RibbonWindow", this);
            // The computer's culture, which the clipboard and the about box import.
            container.ComposeExportedValue("ComputerCulture", CultureInfo.CurrentCulture);

            this.InitializeComponent();

            // The shell's dictionaries in the application's resources (theme, styles, the sim
            // manager's context menus, which its view model fills when the main layout makes it).
            ResourceDictionaryManager.EnsureResourceDictionariesAreLoaded(container.GetExportedValue<IResourceManager>());
            var mainLayoutView = new MainLayoutView();
            this.MainLayoutHost.Content = mainLayoutView;
            // The main layout has now exported what the start-up parts import (the client data
            // services, its dock manager and dispatcher): the ones MEF could not build during
            // InitializeMef are built now.
            container.GetExportedValues<IDisposable>("OnStartup");
            // The ribbon exports the preferences view model the ribbon groups import, and adds the
            // exported tabs and groups when it is loaded.
            this.RibbonHost.Content = new MenuBarView();

            // The canvas' pan tool is switched off when another pane becomes active.
            this.ribbonWindowHelper = new RibbonWindowHelper(mainLayoutView);
            ((IMainLayoutView)mainLayoutView).MainDockManager.ActivePaneChanged +=
                (sender, e) => this.ribbonWindowHelper.ResetCanvasPan(e.NewValue?.Name);
        }
    }
}
