/*
 * Helpers for XamDockManager layouts. They build XML-safe pane names from model keys or sim
 * objects. They rename or empty pane elements in saved layout XML, matching on a substring of the
 * name attribute, and only for contentPane or splitPane elements under xamDockManager elements.
 * They walk the live pane tree to find panes or make them visible. They update IPersistenceLayout
 * records when a pane moves between docked and floating.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

using Infragistics.Windows.DockManager;

using Ixvoto.Utilities;

using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shared.Utilities;

public static class PaneManagerUtilities
{
    public static void ReplacePaneNameLayout(this XContainer document, String oldPaneName, String newPaneName) => ReplaceNewPaneWithLastActivePaneInLayout(document, "contentPane", oldPaneName, newPaneName);

    public static void ReplaceSplitPaneNameLayout(this XContainer document, String oldPaneName, String newPaneName) => ReplaceNewPaneWithLastActivePaneInLayout(document, "splitPane", oldPaneName, newPaneName);

    public static void RemoveSplitPanesExceptThisPane(XContainer document, String panePrefix, String splitPaneName) => RemovePanesExceptThisPane(document, "splitPane", panePrefix, splitPaneName);

    public static void RemoveContentPanesExceptThisPane(XContainer document, String panePrefix, String splitPaneName) => RemovePanesExceptThisPane(document, "contentPane", panePrefix, splitPaneName);

    public static String GetContentPaneName(this String defaultPanePrefix, String modelPrimaryKey) => GetPaneName(defaultPanePrefix, modelPrimaryKey);

    public static String GetSplitPaneName(this String defaultSplitPanePrefix, String modelPrimaryKey) => GetPaneName(defaultSplitPanePrefix, modelPrimaryKey);

    /// <summary>
    /// The owner's SimName is preferred, and its Name is used when SimName is empty. For example,
    /// owner SimName "Sim1" and object Name "Pump" give "Sim1.Pump", and no owner gives just
    /// "Pump".
    /// </summary>
    public static String GetPaneName(DataServices.Interfaces.ISimObject simObject)
    {
        var paneNameModelContext = simObject.Name;
        if (simObject.Owner != null)
        {
            paneNameModelContext = (!string.IsNullOrEmpty(simObject.Owner.SimName) ? simObject.Owner.SimName : simObject.Owner.Name) + "." + simObject.Name;
        }

        return paneNameModelContext;
    }

    /// <summary>
    /// Spaces become underscores and dots are dropped, so "Sim 1.Pump A" becomes "Sim_1Pump_A".
    /// </summary>
    public static String GetReplaceSplitPaneName(DataServices.Interfaces.ISimObject simObject) => GetPaneName(simObject).Replace(" ", "_").Replace(".", "");

    public static String GetPaneName(String prefix, String primaryKey)
    {
        // Every character other than ASCII letters (either case), digits and underscore is
        // escaped. An "s" right after a quote is escaped as well.
        var postFix = System.Text.RegularExpressions.Regex.Replace(
                primaryKey,
                "(?:[^a-z0-9_]|(?<=['\"])s)",
                m =>
                {
                    var baseChar = m.Value;
                    // "." and "-" each map to a single "_", and a space maps to "__".
                    if (baseChar is "." or "-")
                        return "_";
                    if (m.Value == " ")
                        return new string('_', 2);
                    // Other characters become "_" plus two hex digits for each UTF-8 byte. For
                    // example, "A.b c#" gives "A_b__c_23", and a non-ASCII character yields one
                    // escape per byte.
                    return string.Concat(System.Text.Encoding.UTF8.GetBytes(m.Value).Select(b => string.Format(CultureInfo.CurrentCulture, "_{0:x2}", b)));
                },
                System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.CultureInvariant |
                System.Text.RegularExpressions.RegexOptions.Compiled);

        return prefix + postFix;
    }

    public static void ReplaceNewPaneWithLastActivePaneInLayout(XContainer document, String paneType, String oldPaneName, String newPaneName)
    {
        // If a pane already carries the new name, nothing is changed, so repeated calls leave the
        // layout as it is.
        if (FindPane(document, paneType, newPaneName).Any())
        {
            return;  // pane was already replaced
        }

        // Every matching element is renamed, not just the first.
        foreach (var xpane in FindPane(document, paneType, oldPaneName))
        {
            xpane.SetAttributeValue("name", newPaneName);
        }
    }

    /// <summary>
    /// Matching uses Contains on the name attribute, so a search for "Pane1" also matches "Pane10".
    /// </summary>
    private static IEnumerable<XElement> FindPane(XContainer document, String paneType, String paneName) => document.Descendants("xamDockManager").Descendants(paneType).Where(xpane => xpane is not null && xpane.Attribute("name") is not null && xpane.Attribute("name").SafeValue().Contains(paneName));

    
    /// <summary>
    /// Selects panes whose name contains the prefix but not the kept pane's name, and empties them.
    /// </summary>
    public static void RemovePanesExceptThisPane(XContainer document, String paneType, String panePrefix, String splitPaneName)
    {
        var panes = document.Descendants("xamDockManager").Descendants(paneType)
        .Where(xpane => xpane.Attribute("name") is not null && xpane.Attribute("name").SafeValue().Contains(panePrefix) && !xpane.Attribute("name").SafeValue().Contains(splitPaneName));
        RemovePanes(panes);
    }

    private static void RemovePanes(IEnumerable<XElement> panes)
    {
        foreach (var xpane in panes)
        {
            // RemoveAll strips the element's attributes and child nodes but leaves the empty
            // element in its parent.
            xpane.RemoveAll();
        }
    }

    /// <summary>
    /// Shows the pane and, when there is one, the outermost split pane that holds it.
    /// </summary>
    public static void MakeVisibleContainerPane(this FrameworkElement contentPane)
    {
        var splitPane = GetParentSplitPane(contentPane);

        if (splitPane is not null)
            splitPane.Visibility = Visibility.Visible;

        contentPane.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Climbs through SplitPane and TabGroupPane parents until it reaches a SplitPane whose parent
    /// is the dock manager, a floating tool window or nothing. It returns null when the chain
    /// reaches any other kind of parent.
    /// </summary>
    private static SplitPane GetParentSplitPane(FrameworkElement pane)
    {
        if (pane.Parent is SplitPane parent)
        {
            if (parent.Parent is XamDockManager || parent.Parent is PaneToolWindow || parent.Parent is null)
                return parent;

            return GetParentSplitPane(parent);
        }
        else if (pane.Parent is TabGroupPane groupPane)
        {
            return GetParentSplitPane(groupPane);
        }
        return null;
    }

    public static void SwitchingPaneWindow(this ContentPane pane, IPersistenceLayout layout)
    {
        AssertUtilities.IsNotNull(layout);
        // The layout says docked while the live pane floats, so the pane is recorded in the
        // default layout rather than in the caller's layout.
        if(layout.PaneWindowLocation is not PaneLocation.Floating && pane.PaneLocation == PaneLocation.Floating)
        {
            SwitchPaneDockedToFloating(pane);
            return;
        }

        // The layout says docked-elsewhere but the pane is docked while the layout records
        // floating; this branch marks the caller's layout as floating and stamps it with the pane
        // name and the current UTC time. In any other combination nothing changes.
        if (layout.PaneWindowLocation == PaneLocation.Floating && pane.PaneLocation != PaneLocation.Floating)
        {
            layout.LastPaneName = pane.Name;
            layout.LastActivatedTime = DateTime.UtcNow;
            layout.PaneWindowLocation = PaneLocation.Floating;
        }
    }

    /// <summary>
    /// This is only reached when the pane is floating, so the location written here is Floating.
    /// </summary>
    private static void SwitchPaneDockedToFloating(ContentPane pane)
    {
        var lastActiveFloatingPane = DefaultLayouts.DefaultLayout;
        lastActiveFloatingPane.LastPaneName = pane.Name;
        lastActiveFloatingPane.LastActivatedTime = DateTime.UtcNow;
        lastActiveFloatingPane.PaneWindowLocation = pane.PaneLocation;
    }

    public static bool IsPersistedPaneElement(XContainer document, String paneType, String paneName) => FindPane(document, paneType, paneName).Any();

    public static DateTime GetLastActiveDateTime(XAttribute attribute)
    {
        // A missing attribute defaults to the current UTC time, written and then parsed with the
        // invariant culture.
        var lastActivatedTime = attribute.SafeValue(DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
        return Convert.ToDateTime(lastActivatedTime, CultureInfo.InvariantCulture);
    }

    public static void SetPaneLocationIntoDocManager(this DependencyObject containerPane, IPersistenceLayout layout)
    {
        XamDockManager.SetFloatingLocation(containerPane, layout.LastFloatingLocation);
        // The floating size is applied only for panes that are not dynamically sized.
        if (!layout.IsDynamicSizedPane)
            XamDockManager.SetFloatingSize(containerPane, layout.LastFloatingSize);

        if (containerPane is SplitPane)
        {
            // An InvalidOperationException from setting the initial location is logged and
            // swallowed, so the location and size already set stay applied.
            try
            {
                XamDockManager.SetInitialLocation(containerPane, InitialPaneLocation.DockableFloating);
            }
            catch (InvalidOperationException ipe)
            {
                Ixvoto.Utilities.Logging.LogUtilities.WriteLine(ipe.Message);
            }
        }
    }

    /// <summary>
    /// Searches depth-first and returns the first match or null. Each item is tested itself, then a
    /// placeholder's real pane, then the children of split panes and tab groups.
    /// </summary>
    public static T FindPane<T>(System.Collections.IEnumerable panes, Func<T, bool> predicate) where T : ContentPane
    {
        foreach (var pane in panes)
        {
            var paneItem = FindContentPane(predicate, pane);
            if (paneItem is not null)
                return paneItem;

            if (pane is ContentPanePlaceholder panePlaceholder)
            {
                paneItem = FindContentPane(predicate, panePlaceholder.Pane);
                if (paneItem is not null)
                    return paneItem;
            }
            
            if (pane is SplitPane splitPane)
            {
                var item = FindPane<T>(splitPane.Panes, predicate);
                if (item is not null)
                    return item;
            }

            if (pane is TabGroupPane tabGroupPane)
            {
                var item = FindPane<T>(tabGroupPane.Items, predicate);
                if (item is not null)
                    return item;
            }
        }
        return default;
    }

    private static T FindContentPane<T>(Func<T, bool> predicate, object pane) where T : ContentPane
    {
        if (pane is T item && predicate(item))
        {
            return item;
        }
        return default;
    }

    /// <summary>
    /// Only the top level of the collection is scanned; nested split panes are not searched.
    /// </summary>
    public static SplitPane FindSplitPane(System.Collections.IEnumerable panes, Func<SplitPane, bool> predicate)
    {
        foreach (var item in panes)
        {
            if (item is SplitPane splitPane && predicate(splitPane))
                return splitPane;
        }
        return null;
    }
}
