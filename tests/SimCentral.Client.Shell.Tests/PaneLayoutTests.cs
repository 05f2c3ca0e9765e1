/*
 * Writes a dock layout file to a temporary path, stores a floating pane's place through the
 * helper's layout context, then clears the context and reads it back from the file. It also checks
 * which pane names the helper lists for its prefix.
 */
using System;
using System.IO;
using System.Windows;
using Infragistics.Windows.DockManager;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.View.Helpers;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// The panes' layout job (BasePane → PersistenceLayoutHelper): the place of the pane activated
    /// last is written to the dock layout file and the next pane of its kind opens there.
    /// </summary>
    public class PaneLayoutTests
    {
        [Fact]
        public void TheLastFloatingPanesPlaceIsSavedAndReadBack()
        {
            // GetTempFileName creates an empty file, and the finally block deletes it whether or
            // not the asserts pass.
            var path = Path.GetTempFileName();
            try
            {
                // Three content panes: two named with the "LayoutTest" prefix and one other
                // ("TrendPane_a"), which the last assert expects GetAvailablePanes to leave out.
                File.WriteAllText(path, "<xamDockManager><panes>" +
                    "<splitPane name='LayoutTestSplitPane_a' location='DockedLeft'><contentPane name='LayoutTestPane_a' /></splitPane>" +
                    "<splitPane name='LayoutTestSplitPane_b' location='DockedLeft'><contentPane name='LayoutTestPane_b' /></splitPane>" +
                    "<splitPane name='TrendSplitPane_a' location='DockedLeft'><contentPane name='TrendPane_a' /></splitPane></panes></xamDockManager>");
                // The helper for the "LayoutTest" kind of pane, matching the pane names written
                // above.
                var helper = PersistenceLayoutHelper.Instance("LayoutTest");
                helper.LayoutContext = new PersistenceLayout
                {
                    LastPaneName = "LayoutTestPane_b",
                    PaneWindowLocation = PaneLocation.Floating,
                    LastFloatingLocation = new Point(120, 80),
                    LastFloatingSize = new Size(500, 300),
                    LastActivatedTime = DateTime.UtcNow,
                };
                // Writes the context into the layout file at path.
                helper.UpdateLayoutSettings(path);

                // Clearing the context first means every assert below sees only what SettingLayout
                // read from the file.
                helper.LayoutContext = null;
                helper.SettingLayout(path);

                Assert.Equal("LayoutTestPane_b", helper.LayoutContext.LastPaneName);
                Assert.Equal(PaneLocation.Floating, helper.LayoutContext.PaneWindowLocation);
                Assert.Equal(new Point(120, 80), helper.LayoutContext.LastFloatingLocation);
                Assert.Equal(new Size(500, 300), helper.LayoutContext.LastFloatingSize);
                // The file is loaded again so the pane list reflects what UpdateLayoutSettings
                // wrote.
                Assert.Equal(new[] { "LayoutTestPane_a", "LayoutTestPane_b" }, helper.GetAvailablePanes(System.Xml.Linq.XDocument.Load(path), helper.DefaultPanePrefix));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
