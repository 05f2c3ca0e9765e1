/*
 * Builds the main window's docked layout and ties it into the shared MEF composition container.
 * The constructor runs in a fixed order: it exports this control, its IDispatcherInvoke role and
 * its Dispatcher, sets up global exception handling, builds the XAML tree, exports the dock
 * manager, and only then resolves the view model and applies experimental-feature changes to the
 * panes. Pane event handlers keep the client data model's preferences in step when panes close.
 * They restore the saved dock layout once, then save the layout whenever the tab view's visibility
 * changes. The IDispatcherInvoke members let other parts run actions on this control's UI thread.
 */
#region Using Directives

using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.View;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.Shell.ViewModel;
using SimCentral.Client.View.Controls;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.Shared;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shell.ExceptionManagement;
using SimCentral.Client.View.ModelEditor;
using SimCentral.Client.ViewModel.ModelEditor;
using SimCentral.Client.ViewModel.Utilities;
using Infragistics.Windows.Controls;
using SimCentral.Client.Shell.Document;
using SimCentral.Client.Shell.MenuBar;
using SimCentral.Client.Shell.Properties;
using SimCentral.Client.Shell.Base.View;
using SimCentral.Client.Shell.SimManager.View;

using System.Windows.Markup;
using System.IO;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

#endregion

namespace SimCentral.Client.Shell.View
{
    /// <summary>
    /// Interaction logic for MainLayoutView.xaml
    /// </summary>
    [SimCentralFeature("DocumentManager")]
    public sealed partial class MainLayoutView : UserControl, IMainLayoutView, IDispatcherInvoke
    {
        #region Private Data

        /// <summary>
        /// Tracks whether the application ready event has already been published.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// The container held by ServiceProvider; every export this control makes or reads goes
        /// through it, so parts composed later can import what is registered here.
        /// </summary>
        private readonly CompositionContainer compositionContainer;
        /// <summary>
        /// Both are MEF lazy exports, so nothing is created until the first .Value: the cursor
        /// helper on the first MsgQueueLen change, the pane services on the first help-pane event.
        /// </summary>
        private readonly System.Lazy<CursorHelper> cursorHelper;
        private readonly System.Lazy<IPaneManagerServices> paneManagerServices;
        private IClientExceptionManager exceptionHandler;
        private IPersistLayoutPreferences layoutManager;

        #endregion

        #region Public Properties

        /// <summary>
        /// Assigned in InitializeMainLayoutViewModel and null until the constructor reaches that
        /// step; OnLoaded dereferences it, which works because the constructor finishes before
        /// Loaded can fire.
        /// </summary>
        public MainLayoutViewModel MainLayoutViewModel { get; private set; }

        #endregion

        #region Constructor

        public MainLayoutView()
        {
            DiagnosticUtilities.LogConstruction(GetType());
            
            // These exports come first so that any part composed afterwards, including the
            // exception context loggers and the view model, can import IMainLayoutView,
            // IDispatcherInvoke or the Dispatcher.
            compositionContainer = ServiceProvider.GetService<CompositionContainer>(ServiceProvider.Instance);
            compositionContainer.ComposeExportedValue<IMainLayoutView>(this);
            compositionContainer.ComposeExportedValue<IDispatcherInvoke>(this);
            compositionContainer.ComposeExportedValue(Dispatcher);

            // GetExport returns a Lazy wrapper, so the exported object is not created here.
            cursorHelper = compositionContainer.GetExport<CursorHelper>();
            paneManagerServices = compositionContainer.GetExport<IPaneManagerServices>();

            // The AppDomain and dispatcher handlers are registered before InitializeComponent so
            // they are already in place for everything the rest of construction does.
            InitializeExceptionHandler();
            // Creates the named XAML elements (DockManager, the panes, SimTabControl) that every
            // step below relies on, so it must stay ahead of them.
            InitializeComponent();
            
            // Runs before the view model is requested so that parts composed for it can import
            // XamDockManager.
            UpdateDockManager();
            InitializeLayoutManager();
            RegisterClientDataModelEvents();
            Loaded += OnLoaded; 
            InitializeMainLayoutViewModel();
            // Runs last because it removes panes from, or replaces content in, the tree that has
            // already been built.
            InitializeExperimentalFeatures();
        }

        /// <summary>
        /// Setup MainLayoutViewModel
        /// </summary>
        private void InitializeMainLayoutViewModel()
        {
            // GetExportedValue throws if the container holds no matching export or holds more than
            // one; only the canvas designer pane gets this view model as its DataContext.
            MainLayoutViewModel = compositionContainer.GetExportedValue<MainLayoutViewModel>();
            canvasDesignerPane.DataContext = MainLayoutViewModel;
            // The panes' views, made once the client data services they import are exported: the
            // simulation manager (the view model of each simulation the client opens, shown as a
            // tab of SimTabControl) and the library manager.
            SimulationManager.Content = new SimManagerView();
            ShowHideLibraryView.Content = compositionContainer.GetExportedValue<ILibraryManagerView>();
        }

        /// <summary>
        /// Instantiate an exception handler.
        /// </summary>
        private void InitializeExceptionHandler()
        {
            // The message service is wrapped in Lazy so it is resolved only when an exception
            // actually has to be shown.
            var dispatcher = Dispatcher;
            var exceptionMessageService = new Lazy<IDisplayMessageService>(() => 
                       ServiceProvider.GetService<IDisplayMessageService>(
                           ServiceProvider.Instance));
            // Binding the delegate reads Application.Current now, so an Application must already
            // exist when this control is constructed.
            var applicationShutdown = new Action(Application.Current.Shutdown);
            // Collects every IExceptionContextLogger export; an empty set is valid and simply adds
            // no context loggers.
            var contextLoggers = compositionContainer.GetExportedValues<IExceptionContextLogger>();
            exceptionHandler = new ClientExceptionManager(dispatcher, exceptionMessageService, applicationShutdown, contextLoggers);
            exceptionHandler.RegisterAppDomainHandler();
            exceptionHandler.RegisterDispatcherEvents();
        }

        /// <summary>This method initializes the behaviour for experimental features. For the features that the behaviour can not
        /// be defined through DIContainer or by composing certain types, their behaviour can be initialized and added in here.</summary>
        private void InitializeExperimentalFeatures()
        {
            IExperimentalFeatures experimentalFeatures = compositionContainer.GetExportedValue<IExperimentalFeatures>();
            // The feature name matches the SimCentralFeature attribute on this class. When it is
            // on, the split pane holding the canvas is removed and DocumentsView becomes the dock
            // manager's main content.
            if (experimentalFeatures.IsExperimentalFeatureOn("DocumentManager"))
            {
                DockManager.Panes.Remove(CanvasViewSplitPane);
                DockManager.Content = compositionContainer.GetExportedValue<DocumentsView>();
            }
            
            // nameof yields "KeywordView" as the feature name. When that feature is off, the pane
            // is detached from its parent, which the cast requires to be a SplitPane; the
            // KeywordView field and the interface property still point to the detached pane.
            if (!experimentalFeatures.IsExperimentalFeatureOn(nameof(KeywordView)))
            {
                ((SplitPane)KeywordView.Parent).Panes.Remove(KeywordView);
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Perform routine and edge-case operation to ensure that the canvas and all
        /// dependant members are initialized and ready to be used when this is called.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Assigned on every Loaded, while the ready event below is published only once per
            // instance even if the control is loaded again after being re-parented.
            MainLayoutViewModel.DialogService = ShowDialogService.Instance.Value;
            
            if (!isLoaded)
            {
                isLoaded = true;
                compositionContainer.GetExportedValue<IMessageBus>()
                    .Publish(new ApplicationReadyEvent());
            }
        }

        /// <summary>
        /// This private helper method will ensure that the dock manager is available
        /// as an exported item for all subcomponents of the canvas.
        /// </summary>
        private void UpdateDockManager()
        {
            // Exported here because InitializeComponent has only just created DockManager;
            // floating windows take their caption from the tool window title and can be maximized.
            compositionContainer.ComposeExportedValue<XamDockManager>(DockManager);
            DockManager.FloatingWindowCaptionSource = FloatingWindowCaptionSource.UseToolWindowTitle;
            DockManager.AllowMaximizeFloatingWindows = true;
        }

        /// <summary>
        /// RegisterClientDataModelEvents
        /// </summary>
        private void RegisterClientDataModelEvents()
        {
            // The handler runs on whatever thread raises PropertyChanged, which is why the cursor
            // update is given this control's Dispatcher.
            ServerFactory.ClientDataModel.ClientDataAccess.PropertyChanged += OnClientDataAccessPropertyChanged;
        }

        /// <summary>
        /// InitializeLayoutManager
        /// </summary>
        private void InitializeLayoutManager()
        {
            // Resolved once and shared by TabViewLoaded, which restores the layout, and
            // TabViewIsVisibleChanged, which saves it.
            layoutManager = compositionContainer.GetExportedValue<IPersistLayoutPreferences>();
        }

        /// <summary>
        /// IsApplicationLoaded
        /// </summary>
        public bool IsApplicationLoaded { get; set; }

        /// <summary>
        /// OnTabItemPreviewMouseDown
        /// </summary>
        private void OnTabItemPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press whose original source is a Grid with "Button" in its name (case-sensitive)
            // is left alone, so a button inside the tab header can act without the tab being
            // selected first.
            if ((e.OriginalSource as Grid) != null &&
               (e.OriginalSource as Grid).Name.Contains("Button"))
            {
                return;
            }

            // The hard cast throws if this handler is attached to anything other than a TabItemEx.
            TabItemEx item = (TabItemEx)sender;
            if (!item.IsSelected)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// TabViewLoaded
        /// </summary>
        private void TabViewLoaded(object sender, RoutedEventArgs e)
        {
            // The flag is set only after the startup layout has been applied. If
            // UpdateLayoutOnStartup throws, the flag stays false, the next Loaded tries again, and
            // TabViewIsVisibleChanged saves nothing meanwhile, so the stored layout is not
            // overwritten before it has been restored.
            if (IsApplicationLoaded)
            {
                return;
            }
            try
            {
                layoutManager.UpdateLayoutOnStartup();
                IsApplicationLoaded = true;
            }
            catch (FileNotFoundException exception)
            {
                // A missing file is reported to the user in a message box; every other exception
                // is only logged, and startup continues in both cases.
                ServiceProvider.GetService<IDisplayMessageService>(ServiceProvider.Instance).
                    DisplayMessage(exception.Message,
                                     Shell.Properties.Resources.SimCentral,
                                     MessageBoxButton.OK,
                                     MessageBoxImage.Asterisk);
            }
            catch (Exception exception)
            {
                LogUtilities.WriteLine(exception);
            }
        }

        /// <summary>
        /// TabViewIsVisibleChanged
        /// </summary>
        private void TabViewIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsApplicationLoaded)
            {
                // Saves on every visibility change, both hiding and showing, once the startup
                // layout has been applied.
                layoutManager.CreateAndSavePreferences(ApplicationUtilities.DockLayoutFilePath);
            }
        }

        /// <summary>
        /// LibraryPropertiesView initialized
        /// </summary>
        private void LibraryPropertiesEditorInitialized(object sender, EventArgs e)
        {
            // Senders that are not a ContentPane are ignored, so the singleton keeps whatever pane
            // it held before.
            if (sender is ContentPane libraryPropertiesPane)
            {
                PaneManagerViewModelSingleton.Instance.LibraryPropertiesPane = libraryPropertiesPane;
            }
        }

        /// <summary>
        /// KeywordViewClosing
        /// </summary>
        private void KeywordViewClosing(object sender, PaneClosingEventArgs e)
        {
            // Both in-memory flags are cleared, but only the checked state is written to the
            // stored user preferences. The close itself is never cancelled.
            ServerFactory.ClientDataModel.Preferences.IsKeywordViewChecked = false;
            ServerFactory.ClientDataModel.Preferences.IsKeywordPaneVisible = false;
            ApplicationUtilities.UpdateUserPreference("IsKeywordViewChecked", "false");
        }

        /// <summary>
        /// SimulationManagerClosing
        /// </summary>
        private void SimulationManagerClosing(object sender, PaneClosingEventArgs e)
        {
            ServerFactory.ClientDataModel.Preferences.IsSimulationManagerChecked = false;
            ServerFactory.ClientDataModel.Preferences.IsSimulationManagerPaneVisible = false;
            ApplicationUtilities.UpdateUserPreference("IsSimulationManagerChecked", "false");
        }

        /// <summary>
        /// SimulationViewUnloaded
        /// </summary>
        private void SimulationViewUnloaded(object sender, RoutedEventArgs e)
        {
            // Checked each time a simulation view unloads. Only when the last simulation tab is
            // gone are the simulation-related panes collapsed and the alarm panel and log
            // preferences unchecked.
            if (SimTabControl.Items.Count == 0)
            {
                SimulationManager.Visibility = Visibility.Collapsed;
                KeywordView.Visibility = Visibility.Collapsed;
                ServerFactory.ClientDataModel.Preferences.IsAlarmPanelChecked = false;
                ServerFactory.ClientDataModel.Preferences.IsLogChecked = false;
            }
        }

        private void OnClientDataAccessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only message-queue length changes reach the cursor helper; all other properties of
            // the data access object are ignored.
            if (e.PropertyName == nameof(IClientDataAccess.MsgQueueLen))
            {
                cursorHelper.Value.UpdateCursor(Dispatcher);
            }
        }

        /// <summary>
        /// OnOpenSimulationItemClick
        /// </summary>
        private void OnOpenSimulationItemClick(object sender, RoutedEventArgs e)
        {
            // creates simulation list to be opened
            var menuItem = CreateApplicationMenuView();

            // creates window dialog to view opened simulation
            var simRepoWindow = CreateRepositoryManagerModelDialog();
            // The menu view fills the dialog. Both buttons below close the window in addition to
            // whatever their own bindings do.
            simRepoWindow.Content = menuItem;

            menuItem.OpenButton.Click += (_,_) =>
            {
                simRepoWindow.Close();
            };

            menuItem.CancelButton.Click += (_, _) =>
            {
                simRepoWindow.Close();
            };
            menuItem.CancelButton.ToolTip = "Cancel to close window";
            
            // Show the modal window
            simRepoWindow.ShowDialog();
        }
        
        private static ApplicationMenuView CreateApplicationMenuView()
        {
            // The view model receives a delegate rather than an IDispatcherInvoke, so the lookup
            // happens each time the delegate is invoked. IsMainMenuBar is false for this dialog
            // instance, and the nested initializer lifts the existing grid's height cap so the
            // grid can grow with the resizable window.
            return new ApplicationMenuView
            {
                DataContext = new ApplicationMenuViewModel(ServerFactory.ClientDataModel,
                    ServiceProvider.GetService<IDisplayMessageService>(ServiceProvider.Instance),
                    () => ServiceProvider.GetService<IDispatcherInvoke>(ServiceProvider.Instance))
                {
                    IsMainMenuBar = false
                },
                SimulationDataGrid =
                {
                    MaxHeight = double.PositiveInfinity,
                }
            };
        }
        
        private static CustomWindow CreateRepositoryManagerModelDialog()
        {
            // The Window registered with ServiceProvider becomes the owner, which keeps this modal
            // dialog tied to it; the dialog opens at 650 by 400, centered on screen, and does not
            // appear in the taskbar.
            return new CustomWindow
            {
                Height = 400,
                Width = 650,
                HorizontalAlignment = HorizontalAlignment.Center,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch,
                Owner = ServiceProvider.GetService<Window>(ServiceProvider.Instance),
                ShowInTaskbar = false,
                Title = "Open Simulation",
                Icon =BitmapFrame.Create(new Uri("pack://application:,,,/SimCentral.Client.Shell;component/Images/SimulationIcon/NextGen_PB.ico", UriKind.RelativeOrAbsolute)),
                ResizeMode = ResizeMode.CanResizeWithGrip
            };
        }

        /// <summary>
        /// SimulationContextMenu visible changed event handler.
        /// Requests the list of saved simulations from the server when the menu
        /// becomes visible and no simulations are known yet.
        /// </summary>
        private void OnContextMenuVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when the menu becomes visible. Once AllSims holds any entries,
            // opening the menu sends no further list requests.
            if ((bool)e.NewValue && ServerFactory.ClientDataModel.AllSims.Count == 0)
            {
                ServerFactory.ClientDataAccess.ListSims();
            }
        }

        /// <summary>
        /// HelpViewClosing
        /// </summary>
        private void HelpViewClosing(object sender, PaneClosingEventArgs e)
        {
            // When CanContinueHelpContentEdit returns true, the close is cancelled and nothing is
            // cleared. The assertion fails if the DataContext is not a HelpViewModel.
            if (HelpView.DataContext != null)
            {
                var helpViewModel = HelpView.DataContext as HelpViewModel;
                AssertUtilities.IsNotNull(helpViewModel);
                if (helpViewModel.CanContinueHelpContentEdit())
                {
                    e.Cancel = true;
                    return;
                }
                helpViewModel.CleanReferences();
            }

            // Also runs when the pane has no DataContext, so the help preference is switched off
            // on every close that is not cancelled.
            ClearHelpViewData();
        }

        private void ClearHelpViewData()
        {
            ServerFactory.ClientDataModel.Preferences.IsHelpViewEnabled = false;
            // Relies on HelpViewInitialized having registered the pane with the pane manager
            // services.
            paneManagerServices.Value.HelpViewPane.DataContext = null;
        }

        /// <summary>
        /// Registers the help view pane with the pane manager services.
        /// </summary>
        private void HelpViewInitialized(object sender, EventArgs e)
        {
            if (sender is ContentPane helpPane)
            {
                paneManagerServices.Value.HelpViewPane = helpPane;
            }
        }

        #endregion

        #region IMainLayoutView implementation

        /// <summary>
        /// Explicit implementations expose the XAML-named elements only through IMainLayoutView;
        /// ModelEditorSplitPane must itself implement IModelEditorLayoutView for this to compile.
        /// </summary>
        XamDockManager IMainLayoutView.MainDockManager => DockManager;
        IModelEditorLayoutView IMainLayoutView.ModelEditorView => ModelEditorSplitPane;
        ContentPane IMainLayoutView.ShowHideLibraryView => ShowHideLibraryView;
        ContentPane IMainLayoutView.SimulationManager => SimulationManager;
        ContentPane IMainLayoutView.KeywordView => KeywordView;
        ContentPane IMainLayoutView.ModelLibrary => ModelLibrary;
        ContentPane IMainLayoutView.SimManagerFilterView => SimManagerFilterView;
        ContentPane IMainLayoutView.HelpView => HelpView;
        ContentPane IMainLayoutView.LibraryPropertiesView => LibraryPropertiesView;

        #endregion
        #region IDispatcherInvoke implementation

        public void Execute(Action action) => Dispatcher.InvokeIfRequired(action);

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the caller blocks until the action has run at the
        /// given priority.
        /// </summary>
        public void Execute(Action action, DispatcherPriority dispatcherPriority) =>
            Dispatcher.Invoke(action, dispatcherPriority);
        
        /// <summary>
        /// Awaiting the DispatcherOperation lets an exception thrown by the action surface at the
        /// caller's await.
        /// </summary>
        public async Task ExecuteAsync(Action action) => await Dispatcher.InvokeAsync(action);

        #endregion
    }
}
