// Stand-in for the enumerations and small types of Syncfusion's WPF diagram and symbol palette
// (Syncfusion.SfDiagram.WPF, commercial, not served here), with the members the client uses.
using System;

namespace Syncfusion.UI.Xaml.Diagram
{
    public enum ActiveTool { Connect, Pan }
    [Flags]
    public enum AnnotationConstraints { None = 0, Select = 2, Draggable = 4 }
    public enum AnnotationInteractionState { DragCompleted }
    public enum AnnotationRelativeMode {  }
    [Flags]
    public enum ConnectorConstraints { Bridging = 1, Inherited = 2, MiddleSegmentsThumb = 4 }
    public enum ContentEditorMode { View }
    public enum DragState { Started, Dragging, Completed }
    [Flags]
    public enum Flip { HorizontalFlip = 1, VerticalFlip = 2, Both = 4 }
    [Flags]
    public enum GraphConstraints { Bridging = 1, DisableShadow = 2, Virtualize = 4 }
    public enum NodeChangedInteractionState { None, Executed, PositionXDirectlyChanged, Resizing, Rotating, Selecting, Unselected }
    public enum SegmentDecoratorRelativeMode { Ratio }
    [Flags]
    public enum PreviewConstraints { None = 0 }
    public enum PreviewMode { Clone }
    [Flags]
    public enum PortHoverEffect { All = 1 }
    public enum RotationReference { Page }
    [Flags]
    public enum Tool { None = 0, ZoomPan = 2 }
    [Flags]
    public enum ZoomCommand { None = 0, ZoomIn = 1, ZoomOut = 2, Zoom = ZoomIn | ZoomOut }
    public enum PointerMode { None, CTRL }
    [Flags]
    public enum SnapConstraints { ShowHorizontalLines = 1, ShowLines = 2, ShowVerticalLines = 4, SnapToHorizontalLines = 8, SnapToVerticalLines = 16 }
    [Flags]
    public enum SnapToObject { None = 0, All = 2 }
    public enum BridgeDirection { TopToBottom }
    [Flags]
    public enum MultipleSelectionMode { ControlKey = 1, ShiftKey = 2 }
    [Flags]
    public enum PortVisibility { Connect = 1 }
    [Flags]
    public enum SelectorConstraints { SelectByClick = 1 }
    public enum ExportMode { Download }
    public enum PrintStatus { Started, PagesPrepared, Processing, Completed, Finished, Canceled }
    public enum PageOrientation { Portrait, Landscape }
    public enum ScrollLimit { None }
    [Flags]
    public enum NodeConstraints { Rotatable = 1, WithInSwimlane = 2, RoutingObstacle = 4 }
}

namespace Syncfusion.Base.Diagram.Routing
{
    public enum RoutingTypes { Orthogonal, Visio }
}

namespace Syncfusion.Windows.Shared
{
    public class DelegateCommand : System.Windows.Input.ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => System.Windows.Input.CommandManager.RequerySuggested += value;
            remove => System.Windows.Input.CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => execute(parameter);
    }
}

