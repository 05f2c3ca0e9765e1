/*
 * Keeps one shared helper per pane kind that remembers where the last activated pane of that kind
 * sat and how it floated, and moves that record between memory and the XML dock layout file.
 * Instance hands out the helper for a name, creating it on first request.
 * SaveLastActivePaneLocation records the activated pane in LayoutContext in memory only.
 * UpdateLayoutSettings writes that record onto the pane's elements in the file, and SettingLayout
 * reads it back by picking the pane with the latest lastActivatedTime. Panes belong to a kind when
 * their name contains the prefix anywhere, not only at the start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Infragistics.Windows.DockManager;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Utilities;

namespace SimCentral.Client.View.Helpers
{
    /// <summary>
    /// The saved place of one kind of pane (one helper per pane name): its content panes are named
    /// "{name}Pane…" and their split panes "{name}SplitPane…" in the dock layout file; the pane
    /// activated last gives the layout context (location, floating place and size) the next pane
    /// of the kind opens with.
    /// </summary>
    public class PersistenceLayoutHelper : IPersistenceLayoutHelper
    {
        /// <summary>
        /// Attribute names read from and written to the dock layout XML.
        /// </summary>
        private const string LastActivatedTimeAttribute = "lastActivatedTime";
        private const string FloatingLocationAttribute = "floatingLocation";
        private const string FloatingSizeAttribute = "floatingSize";
        /// <summary>
        /// Keyed by pane name; entries are only ever added, so each helper lives as long as the
        /// process.
        /// </summary>
        private static readonly Dictionary<string, PersistenceLayoutHelper> Instances = new Dictionary<string, PersistenceLayoutHelper>();

        /// <summary>
        /// For a name such as "Library", the prefixes become "LibraryPane" and "LibrarySplitPane".
        /// </summary>
        private PersistenceLayoutHelper(string paneName)
        {
            this.DefaultPanePrefix = paneName + "Pane";
            this.DefaultSplitPanePrefix = paneName + "SplitPane";
        }

        /// <summary>
        /// Null until SettingLayout finds a recorded pane or SaveLastActivePaneLocation runs.
        /// </summary>
        public IPersistenceLayout LayoutContext { get; set; }

        public string DefaultSplitPanePrefix { get; }

        public string DefaultPanePrefix { get; }

        /// <summary>
        /// The lock lets concurrent first calls for the same name share one helper, and later calls
        /// with that name return the same object.
        /// </summary>
        public static PersistenceLayoutHelper Instance(string paneName)
        {
            lock (Instances)
            {
                if (!Instances.TryGetValue(paneName, out var helper))
                {
                    helper = new PersistenceLayoutHelper(paneName);
                    Instances.Add(paneName, helper);
                }

                return helper;
            }
        }

        /// <summary>
        /// The context takes the place of the kind's content pane activated last in the file (of
        /// those whose activation was recorded); it stays as it is when the file or such a pane is
        /// missing.
        /// </summary>
        public void SettingLayout(string layoutPath)
        {
            // A missing file leaves the current context untouched.
            if (!File.Exists(layoutPath))
            {
                return;
            }

            // Only panes with a recorded activation time count, sorted latest first; the sort is
            // stable, so when times are equal the pane that comes earlier in the file wins.
            var lastPane = this.GetPanes(XDocument.Load(layoutPath))
                .Where(pane => pane.Attribute(LastActivatedTimeAttribute) != null)
                .OrderByDescending(pane => PaneManagerUtilities.GetLastActiveDateTime(pane.Attribute(LastActivatedTimeAttribute)))
                .FirstOrDefault();
            if (lastPane == null)
            {
                return;
            }

            // An existing context is reused, so values the file does not hold, such as
            // PaneWindowLocation, survive.
            var context = this.LayoutContext ?? new PersistenceLayout();
            // Uses the nearest split pane ancestor, which is null when the pane is not inside one.
            var splitPane = lastPane.Ancestors("splitPane").FirstOrDefault();
            context.LastPaneName = (string)lastPane.Attribute("name");
            context.LastActivatedTime = PaneManagerUtilities.GetLastActiveDateTime(lastPane.Attribute(LastActivatedTimeAttribute));
            // Unlike the floating values, Location is overwritten with null when there is no split
            // pane or no location attribute.
            context.Location = (string)splitPane?.Attribute("location");
            var floatingLocation = (string)splitPane?.Attribute(FloatingLocationAttribute);
            if (!string.IsNullOrWhiteSpace(floatingLocation))
            {
                // Expects "x,y" text, such as the text written by UpdateLayoutSettings; malformed
                // text throws here.
                context.LastFloatingLocation = Point.Parse(floatingLocation);
            }

            var floatingSize = (string)splitPane?.Attribute(FloatingSizeAttribute);
            if (!string.IsNullOrWhiteSpace(floatingSize))
            {
                context.FloatingSize = floatingSize;
            }

            this.LayoutContext = context;
        }

        /// <summary>
        /// Writes the context's place onto the last pane's split pane and its activation time onto
        /// the content pane.
        /// </summary>
        public void UpdateLayoutSettings(string layoutPath)
        {
            var context = this.LayoutContext;
            // Nothing is written until a pane has been recorded, or when the file is missing.
            if (context?.LastPaneName == null || !File.Exists(layoutPath))
            {
                return;
            }

            var document = XDocument.Load(layoutPath);
            // Matches the recorded name exactly, but only among panes of this helper's kind.
            var pane = this.GetPanes(document).FirstOrDefault(p => (string)p.Attribute("name") == context.LastPaneName);
            if (pane == null)
            {
                return;
            }

            // Falls back to the current UTC time when no time was recorded; invariant culture
            // keeps the text independent of the user's locale.
            pane.SetAttributeValue(LastActivatedTimeAttribute, (context.LastActivatedTime ?? DateTime.UtcNow).ToString(CultureInfo.InvariantCulture));
            var splitPane = pane.Ancestors("splitPane").FirstOrDefault();
            if (splitPane != null)
            {
                var location = context.LastFloatingLocation;
                var size = context.LastFloatingSize;
                splitPane.SetAttributeValue("location", context.Location);
                // For example, the point (120.5, 80) is written as "120.5,80", the form
                // Point.Parse reads back in SettingLayout.
                splitPane.SetAttributeValue(FloatingLocationAttribute, string.Format(CultureInfo.InvariantCulture, "{0},{1}", location.X, location.Y));
                splitPane.SetAttributeValue(FloatingSizeAttribute, string.Format(CultureInfo.InvariantCulture, "{0},{1}", size.Width, size.Height));
            }

            // Rewrites the whole file with the changed document.
            document.Save(layoutPath);
        }

        /// <summary>
        /// Updates only the in-memory context; the file changes only when UpdateLayoutSettings runs
        /// afterwards.
        /// </summary>
        public void SaveLastActivePaneLocation(DependencyObject containerPane, string paneName, PaneLocation? paneLocation)
        {
            var context = this.LayoutContext ?? (this.LayoutContext = new PersistenceLayout());
            context.LastPaneName = paneName;
            context.LastActivatedTime = DateTime.UtcNow;
            context.PaneWindowLocation = paneLocation;
            var floatingLocation = XamDockManager.GetFloatingLocation(containerPane);
            // A pane without a floating location keeps the previously remembered one.
            if (floatingLocation.HasValue)
            {
                context.LastFloatingLocation = floatingLocation.Value;
            }

            var floatingSize = XamDockManager.GetFloatingSize(containerPane);
            // Empty or zero sizes, such as 0×300, are ignored so the previous size is kept.
            if (!floatingSize.IsEmpty && floatingSize.Width > 0 && floatingSize.Height > 0)
            {
                context.LastFloatingSize = floatingSize;
            }
        }

        /// <summary>
        /// Uses the prefix passed in rather than this helper's own; unnamed panes are skipped.
        /// </summary>
        public List<string> GetAvailablePanes(XContainer document, string panePrefix) =>
            document.Descendants("contentPane")
                .Select(pane => (string)pane.Attribute("name"))
                .Where(name => name != null && name.Contains(panePrefix))
                .ToList();

        /// <summary>
        /// Unnamed panes are treated as an empty name and never match, because the prefix always
        /// ends in "Pane".
        /// </summary>
        private IEnumerable<XElement> GetPanes(XContainer document) =>
            document.Descendants("contentPane").Where(pane => ((string)pane.Attribute("name") ?? string.Empty).Contains(this.DefaultPanePrefix));
    }
}
