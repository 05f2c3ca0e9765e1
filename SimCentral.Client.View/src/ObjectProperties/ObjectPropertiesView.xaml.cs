namespace SimCentral.Client.View.ObjectProperties
{
    using Infragistics.Windows.Controls;
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;
    using IUIServices;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using Ixvoto.Utilities.DependencyContainer;
    using System.Windows.Threading;
    using SimCentral.Client.IUIServices.UILayout;
    using DataServices.Interfaces;
    using ViewModel.Variables;
    using Ixvoto.Utilities.View;
    using Ixvoto.Utilities.ViewModel;
    using Infragistics.Windows.DockManager;
    using IDataAndIBrowse.Wrapper.Runtime;
    using ViewModel.Parameters;

    /// <summary>
    /// A control to display a popup.
    /// </summary>
    /// <remarks>
    /// The problem with dragging just the popup is once dragged it will be locked to the location until reopened again.
    /// Hence created this work around.
    /// </remarks>
    [ExcludeFromCodeCoverage]
    [Export(typeof(IObjectPropertiesView)), PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ObjectPropertiesView:
    IObjectPropertiesView
    {
        #region Fields
     
        private readonly IMiniInspectorService miniInspectorService;
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;

        private Popup rootPopup;
        private Window rootWindow;
        private Point oldMousePosition;
        private bool mouseDown;
        private bool isDragInProgress;

        public event EventHandler Opened;
        public event EventHandler Closed;
        #endregion

        #region Properties

        /// <summary>
        /// Dependency property for CloseButtonVisibility.
        /// </summary>
        public static readonly DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(ObjectPropertiesView), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Dependency property for Title.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ObjectPropertiesView), new PropertyMetadata(string.Empty));


        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        
        /// <summary>
        /// The placement mode of the popup.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty = Popup.PlacementProperty.AddOwner(typeof(ObjectPropertiesView));

        /// <summary>
        /// The placement mode of the popup.
        /// </summary>
        public PlacementMode Placement
        {
            get { return (PlacementMode)GetValue(PlacementProperty); }
            set { SetValue(PlacementProperty, value); }
        }

        /// <summary>
        /// The placement target.
        /// </summary>
        public static readonly DependencyProperty PlacementTargetProperty = Popup.PlacementTargetProperty.AddOwner(typeof(ObjectPropertiesView));

        /// <summary>
        /// The placement target.
        /// </summary>
        public UIElement PlacementTarget
        {
            get { return (UIElement)GetValue(PlacementTargetProperty); }
            set { SetValue(PlacementTargetProperty, value); }
        }

        /// <summary>
        /// The placement rectangle.
        /// </summary>
        public static readonly DependencyProperty PlacementRectangleProperty = Popup.PlacementRectangleProperty.AddOwner(typeof(ObjectPropertiesView));

        /// <summary>
        /// The placement rectangle.
        /// </summary>
        public Rect PlacementRectangle
        {
            get { return (Rect)GetValue(PlacementRectangleProperty); }
            set { SetValue(PlacementRectangleProperty, value); }
        }

        /// <summary>
        /// The horizontal offset.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty = Popup.HorizontalOffsetProperty.AddOwner(typeof(ObjectPropertiesView));

        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        /// <summary>
        /// The vertical offset.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty = Popup.VerticalOffsetProperty.AddOwner(typeof(ObjectPropertiesView));

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        /// <summary>
        /// IsOpen
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = Popup.IsOpenProperty.AddOwner(typeof(ObjectPropertiesView), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        double IObjectPropertiesView.ActualWidth
        {
            get
            {
                return ActualWidth;
            }
        }

        double IObjectPropertiesView.ActualHeight
        {
            get
            {
                return ActualHeight;
            }
        }

        #endregion
        #region Methods

        [ImportingConstructor]
        public ObjectPropertiesView(IMiniInspectorService miniInspectorService, ISharedPaneManagerServices sharedPaneManagerServices)
        {
            // Both services are checked before anything is stored or built. A missing import stops
            // construction before the popup exists.
            miniInspectorService.ThrowIfNullArgument("miniInspectorService");
            sharedPaneManagerServices.ThrowIfNullArgument("sharedPaneManagerServices");

            this.miniInspectorService = miniInspectorService;
            this.sharedPaneManagerServices = sharedPaneManagerServices;

            InitializeComponent();
            // The popup is built after InitializeComponent because RegisterDragEvents uses
            // TitleBar, which the XAML creates.
            CreateRootPopup();
        }

        /// <summary>
        /// Call back for close event handler.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The mouse event parameter.</param>
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
        }

        private void OnPopupClosed(object sender, EventArgs e)
        {
            RaisePopupClosedEvent(sender);
            UnregisterWindowEvent();
            // The dock manager is asked again at close time, not cached at open time. Panes added
            // or removed while the popup was open will not match the handlers that were
            // registered.
            UnregisterPaneToolWindowEvents(this.sharedPaneManagerServices.GetMainViewDocManager());

            // Sizes set while the popup was open are removed here, so the next open measures the
            // view's content again.
            ClearValue(WidthProperty);
            ClearValue(HeightProperty);

            rootPopup.ClearValue(WidthProperty);
            rootPopup.ClearValue(HeightProperty);

            rootPopup.ClearValue(VerticalOffsetProperty);
            rootPopup.ClearValue(HorizontalOffsetProperty);

            // Closing restores MousePoint placement and clears the offsets, so a popup that was
            // dragged opens at the pointer next time and does not stay where it was left.
            rootPopup.Placement = PlacementMode.MousePoint;

            // Focus in the enclosing scope is cleared so keyboard focus does not stay on an
            // element inside the closed popup.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), default(IInputElement));
        }

        /// <summary>
        /// Raises the popup closed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void RaisePopupClosedEvent(object sender)
        {
            if (Closed != null)
                Closed(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Unregister the tool window events.
        /// </summary>
        /// <param name="dockManger">The dock manager.</param>
        private void UnregisterPaneToolWindowEvents(XamDockManager dockManger)
        {
            if (dockManger == null)
                return;

            foreach (var pane in dockManger.Panes)
                UnregisterPaneToolWindowEvents(pane);
        }

        /// <summary>
        /// Unregister the tool window events for a pane.
        /// </summary>
        /// <param name="pane">The pane.</param>
        private void UnregisterPaneToolWindowEvents(FrameworkElement pane)
        {
            // Only panes hosted in a floating PaneToolWindow are handled. Docked panes are skipped
            // here in the same way as at registration, so the unregister step mirrors the register
            // step.
            var toolWindow = pane.Parent as PaneToolWindow;
            if (toolWindow == null)
                return;

            pane.MouseMove -= OnPaneWindowMouseMove;
            toolWindow.Deactivated -= OnCurrentApplicationDeactivated;
        }

        private void OnPopupOpened(object sender, EventArgs e)
        {
            // A drag flag left over from the previous session is reset, otherwise deactivating a
            // tool window would never close the popup.
            this.isDragInProgress = false;
            RegisterWindowEvents();
            RegisterPaneToolWindow(this.sharedPaneManagerServices.GetMainViewDocManager());
            RaisePopupOpenedEvent(sender);
        }

        /// <summary>
        /// Register the tool window events.
        /// </summary>
        /// <param name="dockManger">The dock manager.</param>
        private void RegisterPaneToolWindow(XamDockManager dockManger)
        {
            if (dockManger == null)
                return;

            foreach (var pane in dockManger.Panes)
                RegisterPaneToolWindowEvents(pane);
        }

        /// <summary>
        /// Register the tool window events for a pane.
        /// </summary>
        /// <param name="pane">The pane.</param>
        private void RegisterPaneToolWindowEvents(FrameworkElement pane)
        {
            var toolWindow = pane.Parent as PaneToolWindow;
            if (toolWindow == null)
                return;

            // Moving the mouse over any floating pane closes the popup. Deactivating the tool
            // window closes it too, unless a drag is in progress.
            pane.MouseMove += OnPaneWindowMouseMove;
            toolWindow.Deactivated += OnCurrentApplicationDeactivated;
        }

        /// <summary>
        /// Call when the mouse moves over a pane window.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The mouse event.</param>
        private void OnPaneWindowMouseMove(object sender, MouseEventArgs e)
        {
            ClosePopup();
        }
        
        private void RaisePopupOpenedEvent(object sender)
        {
            if (Opened != null)
                Opened(sender, EventArgs.Empty);                
        }
    
        private void CreateWindow()
        {
            if (rootWindow == null)
                rootWindow = ServiceProvider.Instance.GetService<Window>();
        }

        /// <summary>
        /// Called when mouse click on the current application window.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Mouse button event args.</param>
        private void OnCurrentApplicationPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Called when the current application loose focus.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">the event arguments.</param>
        private void OnCurrentApplicationDeactivated(object sender, EventArgs e)
        {
            // Check for drag operation to ensure not to close the popup.
            if (!isDragInProgress)
                ClosePopup();
        }

        private void ClosePopup()
        {
            // Send is the highest dispatcher priority, so the close runs ahead of queued input and
            // layout, yet outside the event handler that asked for it. Every close path (mouse
            // move over a pane, tool window deactivation, preview mouse down) goes through here.
            this.Dispatcher.BeginInvoke(() => { IsOpen = false; }, DispatcherPriority.Send);
        }
        
        private void RootWindowPreviewDragEnter(object sender, DragEventArgs e)
        {
            // The drag flag is set only while the popup is open. It is cleared again in
            // OnPopupOpened.
            if (IsOpen)
                isDragInProgress = true;
        }

        /// <summary>
        /// Called when [is open changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The e.</param>
        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = (ObjectPropertiesView)d;
            // The constructor has already created the popup, so this runs only when rootPopup is
            // null at the moment IsOpen turns true.
            if ((bool)e.NewValue && _this.rootPopup == null)
                _this.CreateRootPopup();
        }

        /// <summary>
        /// Registers the drag events.
        /// </summary>
        private void RegisterDragEvents()
        {
            rootPopup.MouseLeftButtonUp += OnMouseLeftButtonUp;
            rootPopup.MouseMove += OnMouseMove;
            TitleBar.MouseLeftButtonDown += OnTitleBarMouseLeftButtonDown;
        }
       
        /// <summary>
        /// Called when title bar mouse left button down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The mouse button event args.</param>
        private void OnTitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point location = e.GetPosition(this);
            // The press point is kept in device pixels from PointToScreen. OnMouseMove compares
            // later screen points with it, so both sides of each difference are in the same unit.
            oldMousePosition = this.PointToScreen(location);
            // Popup offsets are in device-independent units, so the screen point is converted
            // before it is used. For example, at 144 DPI a screen X of 600 would become about 400
            // if GetDpiPoint scales by 96/DPI.
            Point mousePoint = DpiUtilities.GetDpiPoint(this, oldMousePosition);

            // Taking away the position of the press inside the control puts the popup's top-left
            // corner where the control's corner is now. The popup therefore does not jump when
            // Placement becomes Absolute below.
            rootPopup.HorizontalOffset = mousePoint.X - location.X;
            rootPopup.VerticalOffset = mousePoint.Y - location.Y;

            // The offsets are set before the switch to Absolute, so the first layout in Absolute
            // mode already uses the current position.
            rootPopup.Placement = PlacementMode.Absolute;
            // Capture goes to the popup's child so that MouseMove and MouseLeftButtonUp still
            // reach the popup handlers when the pointer moves faster than the popup and leaves it.
            rootPopup.Child.CaptureMouse();
            mouseDown = true;
        }

        /// <summary>
        /// Called when mouse move.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The mouse event args.</param>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            //The mouse is only moving when the left mouse button is pressed.
            if (!mouseDown)
                return;

            Point newMousePosition = this.PointToScreen(e.GetPosition((this)));
            // Only the change since the last event is applied, and the stored point moves forward
            // each time. Moving from (500,300) to (510,296) adds (10,-4) before DPI scaling.
            Vector diff = newMousePosition - oldMousePosition;
            oldMousePosition = newMousePosition;
            // The difference is scaled the same way as the absolute point in
            // OnTitleBarMouseLeftButtonDown, so the offsets stay in device-independent units.
            Point mousePoint = DpiUtilities.GetDpiPoint(this, new Point(diff.X, diff.Y));

            rootPopup.HorizontalOffset = rootPopup.HorizontalOffset + mousePoint.X;
            rootPopup.VerticalOffset = rootPopup.VerticalOffset + mousePoint.Y;
        }

        /// <summary>
        /// Called when mouse left button up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The mouse button event args.</param>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mouseDown = false;
            rootPopup.Child.ReleaseMouseCapture();
        }

        /// <summary>
        /// Create root popup.
        /// </summary>
        private void CreateRootPopup()
        {
            // AllowsTransparency lets the popup window draw non-rectangular or semi-transparent
            // content.
            rootPopup = new Popup()
                            {
                                AllowsTransparency = true
                            };


            rootPopup.Opened += OnPopupOpened;
            rootPopup.Closed += OnPopupClosed;
            // The popup is made its own focus scope, so focus inside it is kept apart from the
            // main window's logical focus.
            FocusManager.SetIsFocusScope(rootPopup, true);

            // Lets controls inside the popup receive keyboard input
            // when this control is used inside a user control.
            Popup.CreateRootPopup(rootPopup, this);
            // The drag handlers are attached once per popup instance. Calling CreateRootPopup
            // again would attach them to TitleBar a second time.
            RegisterDragEvents();
        }
        #endregion
        #region Fields

        #region Properties


        public bool InitializeDataContext(object model)
        {
            ISimObject target = model as ISimObject;
            bool flag = false;
            // EngType is reset first, so a model that is null or not an ISimObject leaves it
            // Undefined and the method returns false.
            EngType = EngineeringType.Undefined;

            if (target != null)
            {
                EngType = target.EngType;

                if (target.EngType == EngineeringType.Variable)
                {
                    flag = ShowVariablePopup(target);
                }

                if (target.EngType == EngineeringType.Parameter)
                {
                    flag = ShowParameterPopup(target);
                }
            }

            return flag;
        }

        /// <summary>
        /// Gets or sets the engineering type.
        /// </summary>
        /// <value>The engineering type.</value>
        public EngineeringType EngType { get; set; }

        /// <summary>
        /// Shows the variable popup.
        /// </summary>
        /// <param name="target">The target.</param>
        private bool ShowVariablePopup(ISimObject target)
        {          
            // This cast throws if an object reports the Variable type but does not implement
            // IVariable.
            IVariable variable = (IVariable)target;

            // A repeat request for the same object returns false and keeps the existing view
            // model. Tag holds the object currently shown.
            if (this.Tag != variable)
            {
                this.Tag = variable;

                DataContext = new VariablePropertiesViewModel(variable);
                return true;
            }

            return false;
        }

        private bool ShowParameterPopup(ISimObject target)
        {
            IParameter parameter = (IParameter)target;

            if (this.Tag != parameter)
            {
                this.Tag = parameter;

                DataContext = new ParameterPropertiesViewModel(parameter);

                return true;
            }

            return false;
        }

        public void CleanUp()
        {
            // This does nothing when no DataContext is set. A non-null DataContext has to be an
            // IxvotoViewModelBase, or the cast throws.
            if (DataContext != null)
            {
                // Tag is cleared so the next InitializeDataContext for the same object builds a
                // new view model and does not return false.
                Tag = null;
                ((IxvotoViewModelBase)DataContext).CleanUp();

                // Bindings are cleared before DataContext is set to null, so the bindings are not
                // re-evaluated against a null context.
                BindingOperations.ClearAllBindings(this);

                DataContext = null;
            }
        }

        #endregion
        #endregion
    }
}
