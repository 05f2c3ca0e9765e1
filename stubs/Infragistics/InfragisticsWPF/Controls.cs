// Stand-in for Infragistics WPF's base controls, ribbon, data chart, context menu, rich text
// editor and colour picker (InfragisticsWPF, commercial, not served here), over WPF's own
// controls: a ribbon is a TabControl of RibbonTabItems holding RibbonGroups of tools (buttons,
// toggle buttons, check boxes, menus), with a toolbar beside its tabs; a tab control and tab item are
// WPF's, the chart draws its scatter series as polylines on numeric axes, the rich text editor is
// a RichTextBox.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://infragistics.com/Windows", "Infragistics.Windows.Controls")]
[assembly: XmlnsDefinition("http://infragistics.com/Ribbon", "Infragistics.Windows.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Charts")]

namespace Infragistics.Windows.Controls
{
    public class XamTabControl : TabControl
    {
    }

    public class TabItemEx : TabItem
    {
    }
}

namespace Infragistics.Windows.Ribbon
{
    public enum RibbonToolSizingMode
    {
        ImageOnly,
        ImageAndTextNormal,
        ImageAndTextLarge,
    }

    public enum RibbonGroupSize
    {
        Full,
        ImageAndTextNormal,
        ImageOnly,
    }

    /// <summary>The ribbon: its tabs in a tab control, with the application menu before them.</summary>
    [ContentProperty(nameof(Tabs))]
    public class XamRibbon : TabControl
    {
        public XamRibbon()
        {
            Tabs.CollectionChanged += (s, e) =>
            {
                foreach (var tab in e.OldItems ?? Array.Empty<object>())
                {
                    Items.Remove(tab);
                }

                foreach (var tab in e.NewItems ?? Array.Empty<object>())
                {
                    Items.Add(tab);
                }
            };
        }

        public ObservableCollection<RibbonTabItem> Tabs { get; } = new ObservableCollection<RibbonTabItem>();

        public ApplicationMenu ApplicationMenu { get; set; }

        public TabItemAreaToolbar TabItemAreaToolbar { get; set; }
    }

    /// <summary>The toolbar in line with the ribbon's tab headers.</summary>
    public class TabItemAreaToolbar : ItemsControl
    {
    }

    /// <summary>A ribbon tab; its groups stand side by side.</summary>
    [ContentProperty(nameof(RibbonGroups))]
    public class RibbonTabItem : TabItem
    {
        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonTabItem()
        {
            Content = panel;
            RibbonGroups.CollectionChanged += (s, e) =>
            {
                foreach (UIElement group in e.OldItems ?? Array.Empty<object>())
                {
                    panel.Children.Remove(group);
                }

                foreach (UIElement group in e.NewItems ?? Array.Empty<object>())
                {
                    panel.Children.Add(group);
                }
            };
        }

        public ObservableCollection<RibbonGroup> RibbonGroups { get; } = new ObservableCollection<RibbonGroup>();
    }

    /// <summary>A captioned group of tools.</summary>
    public class RibbonGroup : HeaderedItemsControl
    {
        public static readonly DependencyProperty MaximumSizeProperty = DependencyProperty.RegisterAttached(
            "MaximumSize", typeof(RibbonToolSizingMode), typeof(RibbonGroup), new FrameworkPropertyMetadata(RibbonToolSizingMode.ImageAndTextLarge));

        public RibbonGroup()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            Loaded += (s, e) =>
            {
                // A group laid out by variants shows the first variant's tools.
                if (Items.Count == 0 && Variants.Count > 0 && Variants[0].Content != null)
                {
                    Items.Add(Variants[0].Content);
                }
            };
        }

        public string Caption
        {
            get => Header as string;
            set => Header = value;
        }

        public ObservableCollection<GroupVariant> Variants { get; } = new ObservableCollection<GroupVariant>();

        public static void SetMaximumSize(DependencyObject element, RibbonToolSizingMode value) => element.SetValue(MaximumSizeProperty, value);

        public static RibbonToolSizingMode GetMaximumSize(DependencyObject element) => (RibbonToolSizingMode)element.GetValue(MaximumSizeProperty);
    }

    /// <summary>One layout of a ribbon group's tools.</summary>
    [ContentProperty(nameof(Content))]
    public class GroupVariant
    {
        public RibbonGroupSize MaximumSize { get; set; }

        public object Content { get; set; }
    }

    public class ToolHorizontalWrapPanel : WrapPanel
    {
    }

    public class ToolVerticalWrapPanel : WrapPanel
    {
        public ToolVerticalWrapPanel()
        {
            Orientation = Orientation.Vertical;
        }
    }

    /// <summary>A ribbon button: its caption under its large image.</summary>
    public class ButtonTool : Button
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            nameof(Caption), typeof(string), typeof(ButtonTool), new PropertyMetadata(null, (d, e) => ((ButtonTool)d).UpdateContent()));

        public static readonly DependencyProperty LargeImageProperty = DependencyProperty.Register(
            nameof(LargeImage), typeof(ImageSource), typeof(ButtonTool), new PropertyMetadata(null, (d, e) => ((ButtonTool)d).UpdateContent()));

        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }

        public ImageSource LargeImage { get => (ImageSource)GetValue(LargeImageProperty); set => SetValue(LargeImageProperty, value); }

        private void UpdateContent()
        {
            var panel = new StackPanel();
            if (LargeImage != null)
            {
                panel.Children.Add(new Image { Source = LargeImage, Width = 32, Height = 32 });
            }

            panel.Children.Add(new TextBlock { Text = Caption, HorizontalAlignment = HorizontalAlignment.Center });
            Content = panel;
        }
    }

    public class ToggleButtonTool : ToggleButton
    {
        public string Caption { get => Content as string; set => Content = value; }
    }

    public class CheckBoxTool : CheckBox
    {
        public string Caption { get => Content as string; set => Content = value; }
    }

    /// <summary>The ribbon's application menu: a drop-down of tools.</summary>
    public class ApplicationMenu : MenuItem
    {
    }

    /// <summary>A ribbon drop-down of tools, its caption as its header; Opening is raised as its own drop-down opens.</summary>
    public class MenuTool : MenuItem
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            nameof(Caption), typeof(string), typeof(MenuTool), new PropertyMetadata(null, (d, e) => ((MenuTool)d).Header = e.NewValue));

        public event EventHandler Opening;

        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }

        protected override void OnSubmenuOpened(RoutedEventArgs e)
        {
            // A sub-menu's opening comes up through this one: only its own opens it.
            if (e.OriginalSource == this)
            {
                Opening?.Invoke(this, EventArgs.Empty);
            }

            base.OnSubmenuOpened(e);
        }
    }

    public class RibbonContextMenu : ContextMenu
    {
    }

    public class ToolMenuItem : MenuItem
    {
    }

    public class XamRibbonWindow : Window
    {
        /// <summary>Closes the window (the application menu's close).</summary>
        public static readonly System.Windows.Input.RoutedCommand CloseCommand = new System.Windows.Input.RoutedCommand("Close", typeof(XamRibbonWindow));
    }
}

namespace Infragistics.Windows.Controls.Events
{
    using System.Windows.Input;

    /// <summary>A routed event that its handler may cancel.</summary>
    public class CancelableRoutedEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>A control's command about to run (the handler may cancel it).</summary>
    public class ExecutingCommandEventArgs : CancelableRoutedEventArgs
    {
        public ExecutingCommandEventArgs(RoutedCommand command, object parameter)
        {
            Command = command;
            Parameter = parameter;
        }

        public RoutedCommand Command { get; }

        public object Parameter { get; }
    }
}
