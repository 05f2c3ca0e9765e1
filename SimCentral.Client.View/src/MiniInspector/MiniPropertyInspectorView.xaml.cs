/*
 * A WPF control, exported as one shared MEF part, that hosts itself as the child of a Popup it
 * builds and shows a small property inspector for one model object. While the popup is open it
 * listens to the root window and to floating dock-manager panes, and it closes itself when those
 * windows are deactivated or a floating pane sees mouse movement. The one exception is
 * deactivation during a drag into the root window. Dragging the title bar moves the popup to
 * absolute screen offsets, and closing resets the size and placement. InitializeDataContext builds
 * the view model and CleanUp tears it down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Windows.DockManager;

using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.View;

using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.MiniInspector;
using System.ComponentModel.Composition;

namespace SimCentral.Client.View.MiniInspector
{
    /// <summary>
    /// Interaction logic for MiniPropertyInspectorView.xaml
    /// </summary>
    [Export(typeof(IMiniPropertyInspectorView))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class MiniPropertyInspectorView : UserControl, IMiniPropertyInspectorView
    {
        /// <summary>
        /// Starts as Collapsed, so the close button is hidden unless a caller or the XAML sets it.
        /// </summary>
        public static readonly DependencyProperty CloseButtonVisibilityProperty =
        DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(MiniPropertyInspectorView), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(MiniPropertyInspectorView), new PropertyMetadata(string.Empty));

        /// <summary>
        /// These properties reuse the Popup's own dependency properties through AddOwner, so
        /// Popup.CreateRootPopup can bind the root popup's placement, offsets and open state to
        /// this control.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty =
            Popup.PlacementProperty.AddOwner(typeof(MiniPropertyInspectorView));

        public static readonly DependencyProperty PlacementTargetProperty =
            Popup.PlacementTargetProperty.AddOwner(typeof(MiniPropertyInspectorView));

        public static readonly DependencyProperty PlacementRectangleProperty =
            Popup.PlacementRectangleProperty.AddOwner(typeof(MiniPropertyInspectorView));

        public static readonly DependencyProperty HorizontalOffsetProperty =
            Popup.HorizontalOffsetProperty.AddOwner(typeof(MiniPropertyInspectorView));

        public static readonly DependencyProperty VerticalOffsetProperty =
            Popup.VerticalOffsetProperty.AddOwner(typeof(MiniPropertyInspectorView));

        /// <summary>
        /// BindsTwoWayByDefault lets a binding on IsOpen receive the value written back when the
        /// popup closes itself.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            Popup.IsOpenProperty.AddOwner(typeof(MiniPropertyInspectorView), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnIsOpenChanged)));

        private readonly IMiniInspectorService miniInspectorService;
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;

        /// <summary>
        /// Stays null until CreateWindow fetches it from the container; IsRootWindowInitialized
        /// reports on this field.
        /// </summary>
        private Window rootWindow;
        /// <summary>
        /// Screen position in device pixels from the last title-bar press or move, used to turn
        /// each MouseMove into a delta.
        /// </summary>
        private Point oldMousePosition;
        /// <summary>
        /// True from a title-bar press until the next left-button release; OnMouseMove ignores
        /// movement while it is false.
        /// </summary>
        private bool mouseDown;
        /// <summary>
        /// Blocks closing on deactivation while something is being dragged into the root window.
        /// </summary>
        private bool isDragInProgress = false;

        public event EventHandler Opened;
        public event EventHandler Closed;

        public Visibility CloseButtonVisibility
        {
            get => (Visibility)GetValue(CloseButtonVisibilityProperty);
            set => SetValue(CloseButtonVisibilityProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public PlacementMode Placement
        {
            get => (PlacementMode)GetValue(PlacementProperty);
            set => SetValue(PlacementProperty, value);
        }

        public UIElement PlacementTarget
        {
            get => (UIElement)GetValue(PlacementTargetProperty);
            set => SetValue(PlacementTargetProperty, value);
        }

        public Rect PlacementRectangle
        {
            get => (Rect)GetValue(PlacementRectangleProperty);
            set => SetValue(PlacementRectangleProperty, value);
        }

        public double HorizontalOffset
        {
            get => (double)GetValue(HorizontalOffsetProperty);
            set => SetValue(HorizontalOffsetProperty, value);
        }

        public double VerticalOffset
        {
            get => (double)GetValue(VerticalOffsetProperty);
            set => SetValue(VerticalOffsetProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public Popup RootPopup { get; private set; }

        [ImportingConstructor]
        public MiniPropertyInspectorView(IMiniInspectorService miniInspectorService, ISharedPaneManagerServices sharedPaneManagerServices)
        {
            miniInspectorService.ThrowIfNullArgument("miniInspectorService");
            sharedPaneManagerServices.ThrowIfNullArgument("sharedPaneManagerServices");

            this.miniInspectorService = miniInspectorService;
            this.sharedPaneManagerServices = sharedPaneManagerServices;                        

            InitializeComponent();

            // The popup is created here on construction, so OnIsOpenChanged only builds one if
            // RootPopup is still null.
            CreateRootPopup();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            // Through the binding made by Popup.CreateRootPopup, clearing IsOpen closes the root
            // popup and so leads to OnPopupClosed.
            IsOpen = false;
        }

        private void OnPopupClosed(object sender, EventArgs e)
        {
            RaisePopupClosedEvent(sender);

            UnregisterWindowEvent();
            // Undoes the handlers that OnPopupOpened attached to the floating panes.
            UnregisterPaneToolWindowEvents(sharedPaneManagerServices.GetMainViewDocManager());

            // Reset explicitly assigned height and width when popup is closed.
            this.ClearValue(FrameworkElement.HeightProperty);
            this.ClearValue(FrameworkElement.WidthProperty);

            // Reset the Popup explicitly assigned height and width property when closing.
            RootPopup.ClearValue(FrameworkElement.HeightProperty);
            RootPopup.ClearValue(FrameworkElement.WidthProperty);
            RootPopup.ClearValue(Popup.VerticalOffsetProperty);
            RootPopup.ClearValue(Popup.HorizontalOffsetProperty);
            // A title-bar drag leaves the popup in Absolute placement with moved offsets.
            // Resetting to MousePoint makes the next open appear at the mouse again.
            RootPopup.Placement = PlacementMode.MousePoint;
        }

        private void RaisePopupClosedEvent(object sender)
        {
            if (Closed != null)            
                Closed(sender, EventArgs.Empty);            
        }

        private void UnregisterPaneToolWindowEvents(XamDockManager dockManger)
        {
            if (dockManger != null)
            {
                foreach (var pane in dockManger.Panes)               
                    UnregisterPaneToolWindowEvents(pane);                
            }
        }

        /// <summary>
        /// Only panes whose parent is a PaneToolWindow, that is floating panes, get handlers, so
        /// docked panes are skipped both here and when registering.
        /// </summary>
        private void UnregisterPaneToolWindowEvents(FrameworkElement pane)
        {
            PaneToolWindow paneToolWindow = pane.Parent as PaneToolWindow;

            if (paneToolWindow != null)
            {
                pane.MouseMove -= OnPaneWindowMouseMove;
                paneToolWindow.Deactivated -= OnCurrentApplicationDeactivated;
            }
        }

        private void OnPopupOpened(object sender, EventArgs e)
        {
            // Clears any drag flag left from an earlier session so deactivation can close this new
            // session.
            isDragInProgress = false;
            RegisterWindowEvents();

            // Handlers go on for each open and come off for each close, so the two must stay
            // paired or handlers would pile up.
            RegisterPaneToolWindow(sharedPaneManagerServices.GetMainViewDocManager());
            RaisePopupOpenedEvent(sender);
        }

        private void RegisterPaneToolWindow(XamDockManager dockManger)
        {
            if (dockManger != null)
            {
                foreach (var pane in dockManger.Panes)               
                    RegisterPaneToolWindowEvents(pane);                
            }               
        }

        private void RegisterPaneToolWindowEvents(FrameworkElement pane)
        {
            PaneToolWindow paneToolWindow = pane.Parent as PaneToolWindow;

            if (paneToolWindow != null)
            {
                pane.MouseMove += OnPaneWindowMouseMove;
                paneToolWindow.Deactivated += OnCurrentApplicationDeactivated;
            }
        }

        /// <summary>
        /// Any mouse movement over a floating pane closes the inspector.
        /// </summary>
        private void OnPaneWindowMouseMove(object sender, MouseEventArgs e)
        {
            ClosePopup();
        }

        private void RaisePopupOpenedEvent(object sender)
        {
            if (Opened != null)            
                Opened(sender, EventArgs.Empty);            
        }

        /// <summary>
        /// Gets the root window from the service provider if it is not yet set.
        /// The window is used to listen to the window events like 'PreviewDragEnter', 'Deactivated', etc.
        /// </summary>
        private void CreateWindow()
        {
            if (rootWindow == null)            
                rootWindow = DependencyContainer.ServiceProvider.GetService<Window>(DependencyContainer.ServiceProvider.Instance);
        }

        /// <summary>
        /// When clicked, the popup is closed.
        /// </summary>
        private void OnCurrentApplicationPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ClosePopup();
        }


        private void OnCurrentApplicationDeactivated(object sender, EventArgs e)
        {
            // Deactivation that comes while a drag-drop into the root window is running must not
            // close the inspector. The flag is set by RootWindowPreviewDragEnter and cleared when
            // the drag leaves or drops, and each time the popup opens.
            if (!isDragInProgress)
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// The close is queued on the dispatcher at Send priority rather than run inline, so IsOpen
        /// changes after the current input handler returns.
        /// </summary>
        private void ClosePopup()
        {
            //Workaround for closing popup to fix ppa: #344826
            Dispatcher.BeginInvoke((Action)delegate
            {
                IsOpen = false;
            }, System.Windows.Threading.DispatcherPriority.Send);

        }

        /// <summary>
        /// This event is triggered when an element is dragged into the window
        /// </summary>
        private void RootWindowPreviewDragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // A drag that enters while the inspector is closed leaves the flag alone.
            if (IsOpen)
            {
                isDragInProgress = true;                
            }
        }

        /// <summary>
        /// Called when a drag leaves or drops, so deactivation can close the popup again.
        /// </summary>
        private void RootWindowPreviewDragEnded(object sender, System.Windows.DragEventArgs e)
        {
            isDragInProgress = false;
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (MiniPropertyInspectorView)d;

            // Only an opening (true) with no popup yet builds one; closing never creates a popup.
            if ((bool)e.NewValue && item.RootPopup == null)
            {
                // Lazy loading the popup
                item.CreateRootPopup();
            }           
        }

        private void RegisterDragEvents()
        {            
            RootPopup.MouseLeftButtonUp += OnMouseLeftButtonUp;
            RootPopup.MouseMove += OnMouseMove;
            // The press starts on the title bar only, but moves and releases are handled on the
            // popup so they still arrive while the child holds the capture.
            TitleBar.MouseLeftButtonDown += OnTitleBarMouseLeftButtonDown;
        }

        /// <summary>
        /// When the title is selected, set the capture to this control and save the current mouse position.
        /// The MouseMove event will handle the popup's placement.
        /// </summary>
        private void OnTitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point currentMousePosition = e.GetPosition(this);
            oldMousePosition = PointToScreen(currentMousePosition);
            Point dpiAwarePoint = DpiUtilities.GetDpiPoint(this, oldMousePosition);

            // Initiate the popup placment to 'Absolute' and assign the new mouse position.
            RootPopup.HorizontalOffset = dpiAwarePoint.X - currentMousePosition.X;
            RootPopup.VerticalOffset = dpiAwarePoint.Y - currentMousePosition.Y;
            RootPopup.Placement = PlacementMode.Absolute;
            // Capturing the mouse keeps MouseMove and the button release arriving even when the
            // cursor leaves the popup during a fast drag.
            RootPopup.Child.CaptureMouse();
            mouseDown = true;                       
        }

        /// <summary>
        /// Occurs when mouse is dragging the title, when mouse is captured.
        /// </summary>        
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!mouseDown)            
                return;

            Point newMousePosition = PointToScreen(e.GetPosition(this));

            // Storing the new position each time makes every delta relative to the previous event.
            // A move from (520,310) to (530,305) gives (10,-5), which after conversion is added to
            // both offsets.
            Vector mouseMoveVector = newMousePosition - oldMousePosition;
            oldMousePosition = newMousePosition;

            Point dpiAwareVector = DpiUtilities.GetDpiPoint(this, new Point(mouseMoveVector.X, mouseMoveVector.Y));

            RootPopup.HorizontalOffset += dpiAwareVector.X;
            RootPopup.VerticalOffset += dpiAwareVector.Y;
        }

        /// <summary>
        /// Occurs when mouse left button is released.
        /// Release the captured mouse.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mouseDown = false;
            // Without this release the child would keep the mouse captured after the drag ends.
            RootPopup.Child.ReleaseMouseCapture();
        }

        private void CreateRootPopup()
        {
            RootPopup = new Popup
            {
                AllowsTransparency = true
            };

            RootPopup.Opened += OnPopupOpened;
            RootPopup.Closed += OnPopupClosed;

            //Prevents left mouse button down events to reach parent elements.
            FocusManager.SetIsFocusScope(RootPopup, true);

            // Assign the content to the popup        
            Popup.CreateRootPopup(RootPopup, this);
            RegisterDragEvents();
        }

        /// <summary>
        /// Returns true when the model can be shown, even if it is already shown. It returns false
        /// for null or for a top-editable model. A non-null object that is not an IModel makes the
        /// cast throw.
        /// </summary>
        public bool InitializeDataContext(object model)
        {
            IModel data = (IModel)model;

            if (data != null && !data.TopEditable)
            {
                // Tag holds the model now shown, so passing the same model again skips rebuilding
                // the view model and grid.
                if (Tag != data)
                {
                    Tag = data;

                    MiniInspectorViewModel viewModel = 
                        new MiniInspectorViewModel(data, DependencyContainer.ServiceProvider.GetService<IMonitoringService>(DependencyContainer.ServiceProvider.Instance),
                            DependencyContainer.ServiceProvider.GetService<IMessageBus>(DependencyContainer.ServiceProvider.Instance));
                    DataContext = viewModel;

                    // The grid gets the same view model that the control now uses as its
                    // DataContext.
                    MiniPiGrid.InitializeDataContext(viewModel);
                }

                return true;
            }

            return false;
        }

        public bool IsRootWindowInitialized()
        {
            return rootWindow != null;
        }

        public void CleanUp()
        {
            // Does nothing if no model was loaded. Clearing Tag as well means a later
            // InitializeDataContext with the same model rebuilds everything.
            if (DataContext != null)
            {                
                MiniPiGrid.ViewModelCleanup();
                MiniPiGrid.CleanUp();

                Tag = null;
                DataContext = null;                
            }
        }
    }
}
