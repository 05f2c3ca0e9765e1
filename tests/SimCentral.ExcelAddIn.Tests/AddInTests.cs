using System;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Excel;
using Microsoft.Office.Tools.Ribbon;
using SimCentral.ExcelAddIn.ExtensionMethods;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.ExcelAddIn.Tests
{
    /// <summary>
    /// The add-in (052) as Excel loads it (Excel's stand-in, stubs/Office): a workbook open and the add-in started (its
    /// ribbon is loaded once a process: loading attaches the process's log file), against the server program (059, the
    /// test's own licence setup) at the add-in's addresses (App.config, from the test's variables).
    /// </summary>
    public sealed class AddInTests : IClassFixture<LicensedServer>, IDisposable
    {
        private readonly ServerProcess server;
        private readonly Application excel = new Application();
        private readonly Workbook workbook;
        private readonly ThisAddIn addIn;
        private readonly RibbonBase ribbon;
        private bool stopped;

        public AddInTests(LicensedServer fixture)
        {
            server = fixture.Server;
            Environment.SetEnvironmentVariable("SC_TEST_SIMSESSION", server.SimSessionAddress);
            Environment.SetEnvironmentVariable("SC_TEST_IDATA", server.IDataAddress);
            Environment.SetEnvironmentVariable("SC_TEST_IBROWSE", server.IBrowseAddress);
            workbook = excel.OpenWorkbook("Report.xlsx");
            addIn = new ThisAddIn(new ApplicationFactory(excel));
            addIn.Start();
            ribbon = addIn.Ribbons.Single();
        }

        public void Dispose()
        {
            if (!stopped)
            {
                addIn.Stop();
            }
        }

        private RibbonButton Button(string name) => ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>().Single(b => b.Name == name);

        /// <summary>
        /// The ribbon's Set Default on a workbook with a default simulation: the dialog of the repository's simulations
        /// (WPF's stand-in under Mono) closed unanswered keeps the default, so its snapshots can be picked.
        /// </summary>
        [Fact]
        public void Set_Default_shows_the_simulations_and_closed_unanswered_keeps_the_default()
        {
            using (var client = server.Connect())
            {
                client.CreateSimulation(server);
            }

            ribbon.PerformLoad();
            var name = workbook.GetUniqueName();
            addIn.GetReportPresenter(name).DataContext.WorkbookManager.SetDefaultSimulationName(name, "Sim 1");
            Assert.False(Button("snapshotButton").Enabled);

            Button("connectButton").PerformClick();

            Assert.True(Button("snapshotButton").Enabled);
        }

        /// <summary>Unloaded, the add-in makes no presenter (with its channels to the server) for a recalculation that comes late.</summary>
        [Fact]
        public void Once_shut_down_the_add_in_makes_no_presenter()
        {
            Assert.NotNull(addIn.GetReportPresenter(workbook.GetUniqueName()));

            addIn.Stop();
            stopped = true;

            Assert.Null(addIn.GetReportPresenter(workbook.GetUniqueName()));
        }
    }
}
