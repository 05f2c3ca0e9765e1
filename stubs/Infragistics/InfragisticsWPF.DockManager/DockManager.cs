// Stand-in for Infragistics WPF's dock manager (InfragisticsWPF.DockManager, commercial, not served
// here): the dock manager lays out its split panes on a DockPanel, each docked to the side of its
// initial location (undocked ones fill the middle; floating ones open in a window of their floating
// size and location); a split pane stacks its panes and is their parent, a tab group pane shows them
// as tabs; a content pane is a headered content control that closes (Closing, then Closed) through
// its Close command and is then hidden or taken out of its parent by its close action. Its layout is
// saved as XML of its split and content panes and loaded back as the content panes' visibility.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Linq;
using Infragistics.Windows.DockManager.Events;

[assembly: XmlnsDefinition("http://infragistics.com/DockManager", "Infragistics.Windows.DockManager")]

namespace Infragistics.Windows.DockManager
{
    public enum InitialPaneLocation
    {
        DockedLeft,
        DockedTop,
        DockedRight,
        DockedBottom,
        DockableFloating,
        FloatingOnly,
    }

    public enum PaneLocation
    {
        Unknown,
        DockedLeft,
        DockedTop,
        DockedRight,
        DockedBottom,
        Document,
        Floating,
        FloatingOnly,
    }

    public enum PaneCloseAction
    {
        HidePane,
        RemovePane,
        ClosePane = RemovePane,
    }

    public enum FloatingWindowCaptionSource
    {
        UseToolWindowTitle,
    }

    public static class ContentPaneCommands
    {
        public static readonly RoutedCommand Close = new RoutedCommand(nameof(Close), typeof(ContentPaneCommands));

        public static readonly RoutedCommand ToggleDockedState = new RoutedCommand(nameof(ToggleDockedState), typeof(ContentPaneCommands));
    }

    /// <summary>Lays out its split panes around a document area.</summary>
    [ContentProperty(nameof(Content))]
    public class XamDockManager : ContentControl
    {
        public static readonly DependencyProperty InitialLocationProperty = DependencyProperty.RegisterAttached(
            "InitialLocation", typeof(InitialPaneLocation?), typeof(XamDockManager), new PropertyMetadata(null));

        public static readonly DependencyProperty FloatingSizeProperty = DependencyProperty.RegisterAttached(
            "FloatingSize", typeof(Size), typeof(XamDockManager), new PropertyMetadata(Size.Empty));

        public static readonly DependencyProperty FloatingLocationProperty = DependencyProperty.RegisterAttached(
            "FloatingLocation", typeof(Point?), typeof(XamDockManager), new PropertyMetadata(null));

        private readonly DockPanel layout = new DockPanel { LastChildFill = true };
        private UIElement document;

        public XamDockManager()
        {
            Panes.CollectionChanged += (s, e) => Layout();
            Loaded += (s, e) => Layout();
        }

        public ObservableCollection<SplitPane> Panes { get; } = new ObservableCollection<SplitPane>();

        /// <summary>The content pane that last took the keyboard focus.</summary>
        public ContentPane ActivePane { get; private set; }

        public event RoutedPropertyChangedEventHandler<ContentPane> ActivePaneChanged;

        public FloatingWindowCaptionSource FloatingWindowCaptionSource { get; set; }

        /// <summary>Whether a floating window may be maximized (the stand-in floats no windows).</summary>
        public bool AllowMaximizeFloatingWindows { get; set; }

        public static void SetInitialLocation(DependencyObject element, InitialPaneLocation? value) => element.SetValue(InitialLocationProperty, value);

        public static InitialPaneLocation? GetInitialLocation(DependencyObject element) => (InitialPaneLocation?)element.GetValue(InitialLocationProperty);

        public static void SetFloatingSize(DependencyObject element, Size value) => element.SetValue(FloatingSizeProperty, value);

        public static Size GetFloatingSize(DependencyObject element) => (Size)element.GetValue(FloatingSizeProperty);

        public static void SetFloatingLocation(DependencyObject element, Point? value) => element.SetValue(FloatingLocationProperty, value);

        public static Point? GetFloatingLocation(DependencyObject element) => (Point?)element.GetValue(FloatingLocationProperty);

        /// <summary>
        /// Saves the layout as XML (the element names the client's layout helpers read): each split
        /// pane with its name and location, and its content panes with their names and visibility.
        /// </summary>
        public void SaveLayout(Stream stream)
        {
            new XElement("xamDockManager", new XElement("panes", Panes.Select(split =>
                new XElement("splitPane",
                    new XAttribute("name", split.Name ?? string.Empty),
                    new XAttribute("location", split.PaneLocation),
                    ContentPanes(split).Select(pane => new XElement("contentPane",
                        new XAttribute("name", pane.Name ?? string.Empty),
                        new XAttribute("visibility", pane.Visibility)))))))
                .Save(stream);
        }

        /// <summary>Loads a saved layout: the content panes it names take their saved visibility.</summary>
        public void LoadLayout(Stream stream)
        {
            var panes = Panes.SelectMany(ContentPanes).ToList();
            foreach (var saved in XDocument.Load(stream).Descendants("contentPane"))
            {
                var pane = panes.FirstOrDefault(p => p.Name == (string)saved.Attribute("name"));
                if (pane != null && Enum.TryParse((string)saved.Attribute("visibility"), out Visibility visibility))
                {
                    pane.Visibility = visibility;
                }
            }
        }

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            var element = e.NewFocus as DependencyObject;
            while (element != null && !(element is ContentPane))
            {
                element = System.Windows.Media.VisualTreeHelper.GetParent(element);
            }

            if (element is ContentPane pane && !ReferenceEquals(pane, ActivePane))
            {
                var old = ActivePane;
                ActivePane = pane;
                ActivePaneChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<ContentPane>(old, pane));
            }
        }

        private static System.Collections.Generic.IEnumerable<ContentPane> ContentPanes(FrameworkElement element) =>
            element is ContentPane pane ? new[] { pane }
            : element is SplitPane split ? split.Panes.SelectMany(ContentPanes)
            : element is TabGroupPane tabs ? tabs.Items.OfType<FrameworkElement>().SelectMany(ContentPanes)
            : Enumerable.Empty<ContentPane>();

        private void Layout()
        {
            if (!ReferenceEquals(Content, layout))
            {
                // What was set as content becomes the document area in the middle.
                document = Content as UIElement;
                Content = null;
            }

            layout.Children.Clear();
            var centre = Panes.Where(p => GetInitialLocation(p) == null).ToList();
            foreach (var pane in Panes.Except(centre))
            {
                var location = GetInitialLocation(pane).Value;
                if (location == InitialPaneLocation.DockableFloating || location == InitialPaneLocation.FloatingOnly)
                {
                    pane.Float();
                    continue;
                }

                DockPanel.SetDock(pane, location == InitialPaneLocation.DockedLeft ? Dock.Left
                    : location == InitialPaneLocation.DockedRight ? Dock.Right
                    : location == InitialPaneLocation.DockedTop ? Dock.Top : Dock.Bottom);
                pane.PaneLocation = (PaneLocation)Enum.Parse(typeof(PaneLocation), location.ToString());
                layout.Children.Add(pane);
            }

            foreach (var pane in centre)
            {
                pane.PaneLocation = PaneLocation.Document;
                layout.Children.Add(pane);
            }

            if (document != null)
            {
                layout.Children.Add(document);
            }

            Content = layout;
        }
    }

    /// <summary>Panes stacked one above the other; the split pane is its panes' parent.</summary>
    [ContentProperty(nameof(Panes))]
    public class SplitPane : ContentControl
    {
        private readonly StackPanel panel;
        private Window floatingWindow;

        public SplitPane()
        {
            panel = new PanesPanel(this);
            Content = panel;
            Panes.CollectionChanged += (s, e) =>
            {
                foreach (UIElement pane in e.OldItems ?? Array.Empty<object>())
                {
                    panel.Children.Remove(pane);
                }

                foreach (UIElement pane in e.NewItems ?? Array.Empty<object>())
                {
                    panel.Children.Add(pane);
                }
            };
        }

        public ObservableCollection<FrameworkElement> Panes { get; } = new ObservableCollection<FrameworkElement>();

        protected override System.Collections.IEnumerator LogicalChildren =>
            new object[] { panel }.Concat(Panes).GetEnumerator();

        /// <summary>Vertical splitters: the panes side by side; horizontal: one above the other.</summary>
        public Orientation SplitterOrientation
        {
            get => panel.Orientation == Orientation.Horizontal ? Orientation.Vertical : Orientation.Horizontal;
            set => panel.Orientation = value == Orientation.Vertical ? Orientation.Horizontal : Orientation.Vertical;
        }

        public PaneLocation PaneLocation { get; internal set; }

        /// <summary>Shows the pane in a window of its own, at its floating size and location.</summary>
        internal void Float()
        {
            if (floatingWindow != null)
            {
                return;
            }

            var size = XamDockManager.GetFloatingSize(this);
            var location = XamDockManager.GetFloatingLocation(this);
            PaneLocation = PaneLocation.Floating;
            floatingWindow = new Window { Content = this, ShowInTaskbar = false, WindowStyle = WindowStyle.ToolWindow };
            if (!size.IsEmpty)
            {
                floatingWindow.Width = size.Width;
                floatingWindow.Height = size.Height;
            }

            if (location != null)
            {
                floatingWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                floatingWindow.Left = location.Value.X;
                floatingWindow.Top = location.Value.Y;
            }

            floatingWindow.Closed += (s, e) => floatingWindow = null;
            floatingWindow.Show();
        }
    }

    /// <summary>Lays out a split pane's panes, whose logical parent is the split pane.</summary>
    internal sealed class PanesPanel : StackPanel
    {
        private readonly SplitPane owner;

        internal PanesPanel(SplitPane owner)
        {
            this.owner = owner;
        }

        protected override UIElementCollection CreateUIElementCollection(FrameworkElement logicalParent) =>
            new UIElementCollection(this, owner);
    }

    /// <summary>Panes shown as tabs.</summary>
    [ContentProperty(nameof(Items))]
    public class TabGroupPane : TabControl
    {
    }

    /// <summary>The area of the documents (tab groups of content panes).</summary>
    public class DocumentContentHost : ContentControl
    {
        public ObservableCollection<SplitPane> Panes { get; } = new ObservableCollection<SplitPane>();
    }

    /// <summary>Keeps a pane's place in the layout while the pane is elsewhere.</summary>
    public class ContentPanePlaceholder : FrameworkElement
    {
        public ContentPane Pane { get; set; }
    }

    /// <summary>The window of a floating pane.</summary>
    public class PaneToolWindow : Window
    {
    }

    /// <summary>A pane with a header; closing raises Closing, then Closed, and hides or removes it by its close action.</summary>
    public class ContentPane : HeaderedContentControl
    {
        public static readonly RoutedEvent ClosingEvent = EventManager.RegisterRoutedEvent(
            nameof(Closing), RoutingStrategy.Bubble, typeof(EventHandler<PaneClosingEventArgs>), typeof(ContentPane));

        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent(
            nameof(Closed), RoutingStrategy.Bubble, typeof(EventHandler<PaneClosedEventArgs>), typeof(ContentPane));

        public ContentPane()
        {
            CommandBindings.Add(new CommandBinding(ContentPaneCommands.Close, (s, e) => Close()));
            CommandBindings.Add(new CommandBinding(ContentPaneCommands.ToggleDockedState, (s, e) => (Parent as SplitPane)?.Float()));
        }

        public event EventHandler<PaneClosingEventArgs> Closing
        {
            add => AddHandler(ClosingEvent, value);
            remove => RemoveHandler(ClosingEvent, value);
        }

        public event EventHandler<PaneClosedEventArgs> Closed
        {
            add => AddHandler(ClosedEvent, value);
            remove => RemoveHandler(ClosedEvent, value);
        }

        public PaneCloseAction CloseAction { get; set; }

        public bool AllowClose { get; set; } = true;

        public bool AllowDocking { get; set; } = true;

        public bool AllowDockingFloating { get; set; } = true;

        public bool AllowFloatingOnly { get; set; } = true;

        public bool AllowInDocumentHost { get; set; } = true;

        public PaneLocation PaneLocation => (Parent as SplitPane)?.PaneLocation ?? PaneLocation.Unknown;

        /// <summary>Runs one of the <see cref="ContentPaneCommands"/> on this pane.</summary>
        public bool ExecuteCommand(RoutedCommand command)
        {
            if (!command.CanExecute(null, this))
            {
                return false;
            }

            command.Execute(null, this);
            return true;
        }

        /// <summary>Shows the pane and gives it the focus.</summary>
        public bool Activate()
        {
            Visibility = Visibility.Visible;
            return Focus();
        }

        private void Close()
        {
            if (!AllowClose)
            {
                return;
            }

            var closing = new PaneClosingEventArgs(ClosingEvent, this);
            RaiseEvent(closing);
            if (closing.Cancel)
            {
                return;
            }

            Visibility = Visibility.Collapsed;
            if (CloseAction == PaneCloseAction.RemovePane && Parent is SplitPane splitPane)
            {
                splitPane.Panes.Remove(this);
            }

            RaiseEvent(new PaneClosedEventArgs(ClosedEvent, this));
        }
    }
}

namespace Infragistics.Windows.DockManager.Events
{
    public class PaneClosingEventArgs : RoutedEventArgs
    {
        public PaneClosingEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }

        public bool Cancel { get; set; }
    }

    public class PaneClosedEventArgs : RoutedEventArgs
    {
        public PaneClosedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
