// Stand-in for Syncfusion's symbol palette, the old diagram's node and connection port, the label
// editor, the diagram menu and the overview (Syncfusion.SfDiagram.WPF, commercial, not served
// here): a palette shows its groups and their items, and dragging an item starts a drag and drop
// of a DragObject holding it; a connection port is a thumb that moves by its drag; the overview
// shows a scaled picture of its source.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Syncfusion.Windows.Diagram
{
    public class SymbolPalette : ItemsControl
    {
        public static readonly DependencyProperty FilterIndexesProperty = DependencyProperty.RegisterAttached(
            "FilterIndexes", typeof(Int32Collection), typeof(SymbolPalette));

        public SymbolPalette()
        {
            ItemsSource = SymbolGroups;
        }

        public ObservableCollection<SymbolPaletteGroup> SymbolGroups { get; } = new ObservableCollection<SymbolPaletteGroup>();

        public ObservableCollection<SymbolPaletteFilter> SymbolFilters { get; } = new ObservableCollection<SymbolPaletteFilter>();

        /// <summary>The indexes of the filters under which a group is shown.</summary>
        public static void SetFilterIndexes(DependencyObject element, Int32Collection value) => element.SetValue(FilterIndexesProperty, value);

        public static Int32Collection GetFilterIndexes(DependencyObject element) => (Int32Collection)element.GetValue(FilterIndexesProperty);
    }

    public class SymbolPaletteGroup : ItemsControl
    {
        public SymbolPaletteGroup()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
        }

        public void AddSymbolPaletteItem(SymbolPaletteItem item) => Items.Add(item);
    }

    /// <summary>A palette entry; dragging it with the left button drags a <see cref="DragObject"/> holding it.</summary>
    public class SymbolPaletteItem : ContentControl
    {
        private Point? pressed;

        public string ItemName { get; set; }

        public Thickness ItemMargin
        {
            get => Margin;
            set => Margin = value;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            pressed = e.GetPosition(this);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (pressed == null || e.LeftButton != MouseButtonState.Pressed)
            {
                pressed = null;
                return;
            }

            var moved = e.GetPosition(this) - pressed.Value;
            if (Math.Abs(moved.X) >= SystemParameters.MinimumHorizontalDragDistance || Math.Abs(moved.Y) >= SystemParameters.MinimumVerticalDragDistance)
            {
                pressed = null;
                DragDrop.DoDragDrop(this, new DataObject(new DragObject { DragItem = this }), DragDropEffects.Copy | DragDropEffects.Move);
            }
        }
    }

    public class SymbolPaletteFilter
    {
        public string Label { get; set; }
    }

    /// <summary>What a palette drag carries.</summary>
    public class DragObject
    {
        public object DragItem { get; set; }
    }

    /// <summary>A node of the old diagram: its content at OffsetX, OffsetY.</summary>
    public class Node : ContentControl
    {
        public double OffsetX { get; set; }

        public double OffsetY { get; set; }
    }

    /// <summary>A port on a node that the user drags to a new place (Left, Top from the node).</summary>
    public class ConnectionPort : Thumb
    {
        public ConnectionPort()
        {
            DragDelta += (s, e) =>
            {
                Left += e.HorizontalChange;
                Top += e.VerticalChange;
            };
        }

        public Node Node { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }
    }

    /// <summary>The in-place editor of a node's label.</summary>
    public class LabelEditor : TextBox
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            nameof(Label), typeof(string), typeof(LabelEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TextBox)d).Text = (string)e.NewValue));

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            Label = Text;
        }
    }
}

namespace Syncfusion.UI.Xaml.Diagram.Controls
{
    public class DiagramMenu
    {
        public ObservableCollection<DiagramMenuItem> MenuItems { get; } = new ObservableCollection<DiagramMenuItem>();
    }

    public class DiagramMenuItem
    {
        public object Content { get; set; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public ObservableCollection<DiagramMenuItem> Items { get; set; }
    }

    /// <summary>A scaled picture of the whole source diagram.</summary>
    public class Overview : Control
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            nameof(Source), typeof(object), typeof(Overview), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public object Source
        {
            get => GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (Source is Visual visual)
            {
                drawingContext.DrawRectangle(new VisualBrush(visual) { Stretch = Stretch.Uniform }, null, new Rect(RenderSize));
            }
        }
    }
}
