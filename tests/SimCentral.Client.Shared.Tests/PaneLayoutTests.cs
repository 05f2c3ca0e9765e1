using System.Linq;
using System.Windows;
using System.Xml.Linq;
using SimCentral.Client.Shared.Utilities;
using Xunit;

namespace SimCentral.Client.Shared.Tests
{
    /// <summary>
    /// The rules the pane layout rests on: a pane is named after the key of its object so that the
    /// name can stand in the saved layout file, and a new pane takes over the place the last one
    /// had in that file under its own name.
    /// </summary>
    public class PaneLayoutTests
    {
        [Fact]
        public void PaneNamesFromKeysHoldOnlyLettersDigitsAndUnderscores()
        {
            Assert.Equal("PI_Sim_3a_3aS1_Tank__1_0", PaneManagerUtilities.GetContentPaneName("PI_", "Sim::S1.Tank 1-0"));
        }

        [Fact]
        public void NewPaneTakesTheLastPanesPlaceInTheSavedLayoutOnce()
        {
            var layout = XDocument.Parse(
                "<xamDockManager><panes><splitPane name='SPI_S1_Tank'><contentPane name='PI_S1_Tank' /></splitPane>" +
                "<splitPane name='SPI_S1_Pump'><contentPane name='PI_S1_Pump' /></splitPane></panes></xamDockManager>");

            PaneManagerUtilities.ReplacePaneNameLayout(layout, "PI_S1_Tank", "PI_S1_Valve");
            PaneManagerUtilities.ReplaceSplitPaneNameLayout(layout, "SPI_S1_Tank", "SPI_S1_Valve");
            PaneManagerUtilities.ReplacePaneNameLayout(layout, "PI_S1_Pump", "PI_S1_Valve");

            var names = layout.Descendants().Select(e => (string)e.Attribute("name")).Where(n => n != null).ToArray();
            Assert.Equal(new[] { "SPI_S1_Valve", "PI_S1_Valve", "SPI_S1_Pump", "PI_S1_Pump" }, names);
        }

        [Fact]
        public void NextFloatingPaneOfAFreshLayoutOpensOneMarginPastTheDefaultPlace()
        {
            var layout = new PersistenceLayout(new Point(300, 300), new Size(640, 480), new Point(34, 29));

            layout.SetNextPaneLayout();

            Assert.Equal(new Point(334, 329), layout.LastFloatingLocation);
        }
    }
}
