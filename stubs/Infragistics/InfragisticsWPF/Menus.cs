// Stand-in for Infragistics WPF's context menu (Infragistics.Controls.Menus, commercial, not served
// here), over WPF's ContextMenu: the manager that ContextMenuService sets on an element opens its
// XamContextMenu on a right click there, after raising Opening with the elements under the mouse
// (the hit element and its visual ancestors); a handler that sets Cancel keeps it closed. Also the
// generation modes of the virtualizing panels.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Infragistics.Controls.Menus
{
    public class XamContextMenu : ContextMenu
    {
        public event EventHandler<OpeningEventArgs> Opening;

        internal bool RaiseOpening(IList<DependencyObject> clickedElements)
        {
            var args = new OpeningEventArgs(clickedElements);
            Opening?.Invoke(this, args);
            return !args.Cancel;
        }
    }

    public class XamMenuItem : MenuItem
    {
    }

    public class OpeningEventArgs : CancelEventArgs
    {
        private readonly IList<DependencyObject> clickedElements;

        public OpeningEventArgs(IList<DependencyObject> clickedElements)
        {
            this.clickedElements = clickedElements;
        }

        /// <summary>The elements of the given type under the mouse, innermost first.</summary>
        public List<T> GetClickedElements<T>() where T : class => clickedElements.OfType<T>().ToList();
    }

    public class ContextMenuManager
    {
        public XamContextMenu ContextMenu { get; set; }

        internal void Open(UIElement element, MouseButtonEventArgs e)
        {
            if (ContextMenu == null)
            {
                return;
            }

            var clicked = new List<DependencyObject>();
            for (var hit = element.InputHitTest(e.GetPosition(element)) as DependencyObject; hit != null;
                 hit = hit is Visual || hit is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(hit) : LogicalTreeHelper.GetParent(hit))
            {
                clicked.Add(hit);
            }

            if (ContextMenu.RaiseOpening(clicked))
            {
                ContextMenu.PlacementTarget = element;
                ContextMenu.IsOpen = true;
                e.Handled = true;
            }
        }
    }

    public static class ContextMenuService
    {
        public static readonly DependencyProperty ManagerProperty = DependencyProperty.RegisterAttached(
            "Manager", typeof(ContextMenuManager), typeof(ContextMenuService), new PropertyMetadata(null, OnManagerChanged));

        public static ContextMenuManager GetManager(DependencyObject element) => (ContextMenuManager)element.GetValue(ManagerProperty);

        public static void SetManager(DependencyObject element, ContextMenuManager manager) => element.SetValue(ManagerProperty, manager);

        private static void OnManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element && e.OldValue == null)
            {
                element.PreviewMouseRightButtonUp += (s, args) => GetManager(element)?.Open(element, args);
            }
        }
    }
}

namespace Infragistics.Windows.Controls
{
    /// <summary>How a virtualizing Infragistics panel makes its item containers.</summary>
    public enum ItemContainerGenerationMode
    {
        Virtualize,
        Recycle,
        PreLoad,
        LazyLoad
    }
}
