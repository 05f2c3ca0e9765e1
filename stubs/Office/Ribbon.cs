// Stand-in for the VSTO ribbon (Microsoft.Office.Tools.Ribbon, in Microsoft.Office.Tools.Common):
// the ribbon an add-in describes (tabs, groups, buttons, menus, drop-downs) made through the
// ribbon factory, with the members the Excel add-in (052) calls. Office draws no ribbon here: the
// host's part is to load the ribbon and to click its buttons, open its menus and pick drop-down
// items (PerformLoad, PerformClick, PerformItemsLoading, PerformSelect), which raise the events
// the add-in handles. As in Office, a handler that fails is traced and does not stop the host.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control)
        {
            Control = control;
        }

        public RibbonControl Control { get; }
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    internal static class RibbonEvents
    {
        public static void Raise(Delegate handlers, Action<Delegate> call)
        {
            foreach (var handler in handlers?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    call(handler);
                }
                catch (Exception exception)
                {
                    System.Diagnostics.Trace.TraceWarning("An add-in's ribbon handler failed: {0}", exception);
                }
            }
        }
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() => new RibbonTab();

        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();

        public RibbonButton CreateRibbonButton() => new RibbonButton();

        public RibbonMenu CreateRibbonMenu() => new RibbonMenu();

        public RibbonDropDown CreateRibbonDropDown() => new RibbonDropDown();

        public RibbonDropDownItem CreateRibbonDropDownItem() => new RibbonDropDownItem();
    }

    /// <summary>
    /// What every part of the ribbon has: a name, a label and layout calls (which lay out
    /// nothing here).
    /// </summary>
    public abstract class RibbonComponent
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public object Tag { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    /// <summary>
    /// A control of the ribbon; its Id is its name.
    /// </summary>
    public abstract class RibbonControl : RibbonComponent
    {
        public string Id => Name;

        public bool Enabled { get; set; } = true;

        public bool Visible { get; set; } = true;

        public string SuperTip { get; set; }
    }

    public class RibbonTab : RibbonComponent
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public class RibbonButton : RibbonControl
    {
        public RibbonControlSize ControlSize { get; set; }

        public Image Image { get; set; }

        public bool ShowImage { get; set; }

        public event RibbonControlEventHandler Click;

        /// <summary>
        /// The user clicks the button: an enabled button raises Click.
        /// </summary>
        public void PerformClick()
        {
            if (Enabled)
            {
                RibbonEvents.Raise(Click, h => ((RibbonControlEventHandler)h)(this, new RibbonControlEventArgs(this)));
            }
        }
    }

    public class RibbonMenu : RibbonControl
    {
        public RibbonControlSize ControlSize { get; set; }

        public Image Image { get; set; }

        public bool ShowImage { get; set; }

        /// <summary>
        /// A dynamic menu is filled each time it opens, in ItemsLoading.
        /// </summary>
        public bool Dynamic { get; set; }

        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();

        public event RibbonControlEventHandler ItemsLoading;

        /// <summary>
        /// The user opens the menu: ItemsLoading is raised before its items show.
        /// </summary>
        public void PerformItemsLoading()
        {
            RibbonEvents.Raise(ItemsLoading, h => ((RibbonControlEventHandler)h)(this, new RibbonControlEventArgs(this)));
        }
    }

    public class RibbonDropDownItem : RibbonComponent
    {
        public Image Image { get; set; }
    }

    public class RibbonDropDown : RibbonControl
    {
        public IList<RibbonDropDownItem> Items { get; } = new List<RibbonDropDownItem>();

        /// <summary>
        /// Setting it from code raises no event, as in Office.
        /// </summary>
        public RibbonDropDownItem SelectedItem { get; set; }

        public event RibbonControlEventHandler SelectionChanged;

        public event RibbonControlEventHandler ItemsLoading;

        /// <summary>
        /// The user opens the drop-down (ItemsLoading) and picks the item (SelectionChanged).
        /// </summary>
        public void PerformSelect(RibbonDropDownItem item)
        {
            if (!Enabled)
            {
                return;
            }

            RibbonEvents.Raise(ItemsLoading, h => ((RibbonControlEventHandler)h)(this, new RibbonControlEventArgs(this)));
            SelectedItem = item;
            RibbonEvents.Raise(SelectionChanged, h => ((RibbonControlEventHandler)h)(this, new RibbonControlEventArgs(this)));
        }
    }

    /// <summary>
    /// The base of an add-in's ribbon: made with the ribbon factory, holding its tabs; the host
    /// loads it once (Load) and disposes of it when the add-in ends.
    /// </summary>
    public class RibbonBase : Component
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        public RibbonFactory Factory { get; }

        public string Name { get; set; }

        /// <summary>
        /// The Office ribbons it is shown in, e.g. "Microsoft.Excel.Workbook".
        /// </summary>
        public string RibbonType { get; set; }

        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public event RibbonUIEventHandler Load;

        public void PerformLoad()
        {
            RibbonEvents.Raise(Load, h => ((RibbonUIEventHandler)h)(this, new RibbonUIEventArgs()));
        }
    }
}
