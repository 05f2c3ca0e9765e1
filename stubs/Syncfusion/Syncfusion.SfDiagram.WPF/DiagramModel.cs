// Stand-in for the model side of Syncfusion's SfDiagram (Syncfusion.SfDiagram.WPF, commercial, not
// served here): the node, connector, port, group and selection interfaces and view models, the
// diagram's settings and the event arguments its commands carry, with the members the client uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Syncfusion.UI.Xaml.Diagram
{
    public interface IID
    {
        object ID { get; set; }
    }

    /// <summary>Anything that can be selected and grouped on the diagram.</summary>
    public interface IGroupable : IID
    {
        bool IsSelected { get; set; }

        object ParentGroup { get; set; }

        /// <summary>What the diagram knows of the item once it shows it (an <see cref="IGroupableInfo"/>).</summary>
        object Info { get; }
    }

    public interface IGroupableInfo
    {
        Rect Bounds { get; }
    }

    public interface INode : IGroupable
    {
        double OffsetX { get; set; }

        double OffsetY { get; set; }

        double UnitWidth { get; set; }

        double UnitHeight { get; set; }

        double RotateAngle { get; set; }

        Point Pivot { get; set; }

        Flip Flip { get; set; }

        object Annotations { get; set; }

        IEnumerable<IPort> Ports { get; set; }
    }

    public interface INodeInfo : IGroupableInfo
    {
        IEnumerable<IConnector> InConnectors { get; }

        IEnumerable<IConnector> OutConnectors { get; }
    }

    public interface IGroup : INode
    {
        object Nodes { get; set; }

        object Connectors { get; set; }

        object Groups { get; set; }
    }

    public interface IConnector : IGroupable
    {
        object SourceNode { get; set; }

        object TargetNode { get; set; }

        IPort SourcePort { get; set; }

        IPort TargetPort { get; set; }

        Point SourcePoint { get; set; }

        Point TargetPoint { get; set; }

        object Segments { get; set; }

        object SegmentDecorators { get; set; }

        ConnectorConstraints Constraints { get; set; }
    }

    public interface IConnectorInfo : IGroupableInfo
    {
        /// <summary>Replaces the connector's segments by straight segments through the given points.</summary>
        void LoadSegments(IEnumerable<Point> points);
    }

    public interface IConnectorSegment
    {
        Point? Point { get; set; }
    }

    public interface IPort : IID
    {
        object Info { get; }
    }

    public interface INodePort : IPort
    {
        object Node { get; set; }

        double NodeOffsetX { get; set; }

        double NodeOffsetY { get; set; }
    }

    public interface IConnectorPort : IPort
    {
        object Connector { get; set; }

        double Length { get; set; }
    }

    public interface IConnectorPortInfo
    {
        double OffsetX { get; }

        double OffsetY { get; }
    }

    public interface IDockPort : IPort
    {
        object Node { get; set; }

        IEnumerable<IPort> Ports { get; }
    }

    public interface IAnnotation
    {
        object Content { get; set; }
    }

    public interface INodeAnnotation : IAnnotation
    {
    }

    /// <summary>The diagram as seen by its view models.</summary>
    public interface IGraph
    {
        object Nodes { get; set; }

        object Connectors { get; set; }

        /// <summary>The selection (the diagram's SelectedItems, as the selector view model).</summary>
        ISelector SelectedItems { get; }

        IGraphInfo Info { get; }

        GraphConstraints Constraints { get; set; }

        Tool Tool { get; set; }

        CommandManager CommandManager { get; }

        ICommand DragEnterCommand { get; set; }

        ICommand ObjectDrawnCommand { get; set; }

        OutlineSettings OutlineSettings { get; set; }

        PageSettings PageSettings { get; }

        ScrollSettings ScrollSettings { get; }

        LineRoutingSettings LineRoutingSettings { get; }

        ExportSettings ExportSettings { get; set; }

        PrintingService PrintingService { get; set; }
    }

    public interface IGraphInfo
    {
        event EventHandler<ChangeEventArgs<object, ScrollChanged>> ViewPortChangedEvent;

        event EventHandler<PrintingEventArgs> Printing;

        /// <summary>The diagram's built-in commands on the current selection.</summary>
        IGraphCommands Commands { get; }

        void BringIntoCenter(Rect bounds);

        /// <summary>The position of the mouse in diagram coordinates.</summary>
        Point GetCurrentPosition(RoutedEventArgs args);
    }

    public interface IGraphCommands
    {
        ICommand AlignLeft { get; }

        ICommand AlignTop { get; }

        ICommand AlignRight { get; }

        ICommand AlignBottom { get; }

        ICommand SameWidth { get; }

        ICommand SameHeight { get; }

        ICommand SpaceDown { get; }

        ICommand SpaceAcross { get; }

        /// <summary>Zooms in or out by the parameter's factor, or to its level (a <see cref="ZoomPositionParameter"/>).</summary>
        ICommand Zoom { get; }

        /// <summary>Zooms and scrolls so that the whole diagram is in view.</summary>
        ICommand FitToPage { get; }
    }

    /// <summary>A zoom command's parameter: in or out by a factor (0.2 is a fifth), or to a level (1 is 100 %).</summary>
    public class ZoomPositionParameter
    {
        public ZoomCommand ZoomCommand { get; set; }

        public double? ZoomFactor { get; set; }

        public double? ZoomTo { get; set; }
    }

    /// <summary>Raises PropertyChanged for the properties its subclasses set.</summary>
    public abstract class DiagramObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(name);
            return true;
        }

        protected virtual void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class NodeViewModel : DiagramObject, INode
    {
        private object id;
        private bool isSelected;
        private object parentGroup;
        private double offsetX;
        private double offsetY;
        private double unitWidth = double.NaN;
        private double unitHeight = double.NaN;
        private double rotateAngle;
        private Point pivot = new Point(0.5, 0.5);
        private Flip flip;
        private object annotations;
        private IEnumerable<IPort> ports;
        private object content;
        /// <summary>
        /// Syncfusion's NodeViewModel starts with NodeConstraints.Default, which among other flags
        /// lets a node be selected, dragged, resized and rotated. This stub starts with Rotatable
        /// alone, so a new node carries only that one flag.
        /// </summary>
        private NodeConstraints constraints = NodeConstraints.Rotatable;

        public object ID { get => id; set => Set(ref id, value); }

        public bool IsSelected { get => isSelected; set => Set(ref isSelected, value); }

        public object ParentGroup { get => parentGroup; set => Set(ref parentGroup, value); }

        /// <summary>Set by the diagram while it shows the node.</summary>
        public object Info { get; internal set; }

        public double OffsetX { get => offsetX; set => Set(ref offsetX, value); }

        public double OffsetY { get => offsetY; set => Set(ref offsetY, value); }

        public double UnitWidth { get => unitWidth; set => Set(ref unitWidth, value); }

        public double UnitHeight { get => unitHeight; set => Set(ref unitHeight, value); }

        public double RotateAngle { get => rotateAngle; set => Set(ref rotateAngle, value); }

        public Point Pivot { get => pivot; set => Set(ref pivot, value); }

        public Flip Flip { get => flip; set => Set(ref flip, value); }

        public object Annotations { get => annotations; set => Set(ref annotations, value); }

        public IEnumerable<IPort> Ports { get => ports; set => Set(ref ports, value); }

        public object Content { get => content; set => Set(ref content, value); }

        public NodeConstraints Constraints { get => constraints; set => Set(ref constraints, value); }
    }

    /// <summary>The selected nodes and connectors.</summary>
    public interface ISelector
    {
        IEnumerable Nodes { get; }

        IEnumerable Connectors { get; }
    }

    /// <summary>The diagram's current selection.</summary>
    public class SelectorViewModel : NodeViewModel, ISelector
    {
        IEnumerable ISelector.Nodes => Nodes as IEnumerable;

        IEnumerable ISelector.Connectors => Connectors as IEnumerable;

        public SelectorViewModel()
        {
            Nodes = new ObservableCollection<object>();
            Connectors = new ObservableCollection<object>();
            Groups = new ObservableCollection<object>();
        }

        public object Nodes { get; set; }

        public object Connectors { get; set; }

        public object Groups { get; set; }

        public SelectorConstraints SelectorConstraints { get; set; } = SelectorConstraints.SelectByClick;
    }

    /// <summary>A group of nodes, connectors and groups that are selected and moved together.</summary>
    public class Group : NodeViewModel, IGroup
    {
        private object nodes;
        private object connectors;
        private object groups;

        public object Nodes { get => nodes; set => Set(ref nodes, value); }

        public object Connectors { get => connectors; set => Set(ref connectors, value); }

        public object Groups { get => groups; set => Set(ref groups, value); }
    }

    public class StraightSegment : IConnectorSegment
    {
        public Point? Point { get; set; }
    }

    public class OrthogonalSegment : IConnectorSegment
    {
        public Point? Point { get; set; }
    }

    public class SegmentDecorator
    {
        public double Length { get; set; }

        public SegmentDecoratorRelativeMode RelativeMode { get; set; }
    }

    /// <summary>A key gesture of the diagram's command manager.</summary>
    public class Gesture
    {
        public ModifierKeys KeyModifiers { get; set; }

        public KeyStates KeyState { get; set; }

        public Key Key { get; set; }
    }

    public class GestureCommand
    {
        public string Name { get; set; }

        public ICommand Command { get; set; }

        public Gesture Gesture { get; set; }
    }

    /// <summary>The key gestures the diagram runs as commands when it has the keyboard focus.</summary>
    public class CommandManager
    {
        public ObservableCollection<GestureCommand> Commands { get; } = new ObservableCollection<GestureCommand>();
    }

    public class OutlineSettings
    {
        /// <summary>The outline drawn for an item while it is dragged; null draws none.</summary>
        public virtual PathFigure GetPreview(object source)
        {
            return null;
        }

        public TimeSpan RenderInterval { get; set; }
    }

    public class PreviewSettings
    {
        public PreviewMode PreviewMode { get; set; }

        public double ConnectorRefreshingSpan { get; set; }

        public PreviewConstraints Constraints { get; set; }
    }

    public class SnapSettings
    {
        public SnapConstraints SnapConstraints { get; set; }

        public SnapToObject SnapToObject { get; set; }
    }

    public class ScrollSettings
    {
        public ScrollLimit ScrollLimit { get; set; }

        public ScrollLimit AutoScrollLimit { get; set; }

        public Thickness AutoScrollBorder { get; set; }

        public double MinZoom { get; set; } = 0.1;

        public ScrollInfo ScrollInfo { get; set; }
    }

    /// <summary>The diagram's scroll state: its scroll viewer's offsets and the zoom of its content.</summary>
    public class ScrollInfo
    {
        private readonly System.Windows.Controls.ScrollViewer scrollViewer;

        public ScrollInfo(System.Windows.Controls.ScrollViewer scrollViewer)
        {
            this.scrollViewer = scrollViewer;
        }

        public double CurrentZoom => (scrollViewer.Content as FrameworkElement)?.LayoutTransform is ScaleTransform scale ? scale.ScaleX : 1;

        public double HorizontalOffset => scrollViewer.HorizontalOffset;

        public double VerticalOffset => scrollViewer.VerticalOffset;
    }

    public class PageSettings
    {
        public Brush PageBorderBrush { get; set; }

        public Brush PageBackground { get; set; }

        public Thickness OffPageMinMargin { get; set; }

        public bool ShowPageBreaks { get; set; }

        public double PageWidth { get; set; } = 794;

        public double PageHeight { get; set; } = 1123;

        public double PrintScale { get; set; } = 1;

        public Thickness PrintMargin { get; set; }

        public bool MultiplePage { get; set; }
    }

    public class LineRoutingSettings
    {
        public Syncfusion.Base.Diagram.Routing.RoutingTypes RoutingType { get; set; }
    }

    public class ExportSettings
    {
        public Brush ExportBackground { get; set; }

        public ExportMode ExportMode { get; set; }

        public Stream ExportStream { get; set; }

        public string FileName { get; set; }

        public Size ImageSize { get; set; }

        public BitmapEncoder ExportBitmapEncoder { get; set; }
    }

    public class Ruler : Control
    {
        /// <summary>
        /// Here Orientation is a plain property that raises no change notice, and the class draws
        /// nothing of its own. Syncfusion's Ruler draws the diagram's scale beside it.
        /// </summary>
        public Orientation Orientation { get; set; }
    }

    /// <summary>Old and new value of a change the diagram reports.</summary>
    public class ChangeEventArgs<T, TArgs> : EventArgs
    {
        public T Item { get; set; }

        public TArgs OldValue { get; set; }

        public TArgs NewValue { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>The visible part of the diagram and its zoom.</summary>
    public class ScrollChanged
    {
        public Rect ViewPort { get; set; }

        public Rect ContentBounds { get; set; }

        public double CurrentZoom { get; set; }
    }

    public class DiagramEventArgs : EventArgs
    {
        public object Item { get; set; }
    }

    public class DiagramPreviewEventArgs : DiagramEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class ItemDoubleTappedEventArgs : DiagramEventArgs
    {
    }

    public class ItemSelectedEventArgs : DiagramEventArgs
    {
    }

    public class ItemDropEventArgs : DiagramEventArgs
    {
        public object Source { get; set; }

        public object Target { get; set; }

        public DragEventArgs DragEventArgs { get; set; }
    }

    public class MouseDownEventArgs : DiagramEventArgs
    {
        public MouseButtonEventArgs MouseEventArgs { get; set; }
    }

    public class MouseUpEventArgs : DiagramEventArgs
    {
        public MouseButtonEventArgs MouseEventArgs { get; set; }
    }

    public class ConnectorChangedEventArgs : EventArgs
    {
        public DragState DragState { get; set; }

        public object Port { get; set; }
    }

    public class ConnectorEditingEventArgs : DiagramEventArgs
    {
        public DragState DragState { get; set; }
    }

    public class ObjectDrawnEventArgs : DiagramEventArgs
    {
        public DragState State { get; set; }
    }

    public class SelectorChangedEventArgs : DiagramEventArgs
    {
        public SelectorChangedArgs OldValue { get; set; }

        public SelectorChangedArgs NewValue { get; set; }

        public bool Block { get; set; }

        public Cursor BlockCursor { get; set; }
    }

    public class SelectorChangedArgs
    {
        public NodeChangedInteractionState InteractionState { get; set; }
    }

    public class AnnotationChangedEventArgs : EventArgs
    {
        public AnnotationInteractionState AnnotationInteractionState { get; set; }
    }

    public class SetToolArgs
    {
        public object Source { get; set; }

        public ActiveTool Action { get; set; }
    }

    public class PointerSelectionArgs
    {
        public object Source { get; set; }

        public PointerMode PointerMode { get; set; }
    }
}
