using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Excel;
using Microsoft.Office.Tools.Ribbon;
using SimCentral.ExcelAddIn.ExtensionMethods;
using SimCentral.ExcelAddIn.SharedData;

namespace SimCentral.ExcelAddIn.Example
{
    /// <summary>
    /// Excel's part for the SimCentral Excel add-in (052), with Excel's stand-in (stubs/Office): opens
    /// a workbook, loads the add-in and its ribbon, gives Excel the add-in's worksheet function
    /// SCVALUE (the function Excel would call; it goes to the add-in's data context for the
    /// workbook, as its formula editor reads the arguments), enters a formula reading the model's
    /// variable in the unit given (arguments: simulation, model, variable, unit; by default the
    /// outlet pressure of the standard library's valve Valve1 of Sim 1, in bar), clicks Refresh and
    /// prints the sheet. The add-in reads the server at the addresses of App.config (the server
    /// program's, 059). Mono has no WPF: the add-in runs with the PresentationFramework stand-in,
    /// which shows no window (a message box is written to the console).
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            var simulation = args.Length > 0 ? args[0] : "Sim 1";
            var model = args.Length > 1 ? args[1] : "Valve1";
            var variable = args.Length > 2 ? args[2] : "Out.P";
            var unit = args.Length > 3 ? args[3] : "bar";
            var excel = new Application();
            var workbook = excel.OpenWorkbook("Report.xlsx");

            var addIn = new ThisAddIn(new ApplicationFactory(excel));
            addIn.Start();
            var ribbon = addIn.Ribbons.Single();
            ribbon.PerformLoad();

            // SCVALUE(model, variable, unit, simulation, snapshot) as the add-in reads it.
            excel.Functions["SCVALUE"] = a => ((SimulationDataContext)addIn.GetReportPresenter(workbook.GetUniqueName()).DataContext)
                .GetValue(workbook.GetUniqueName(), Text(a, 0), Text(a, 1), Text(a, 2), Text(a, 3), Text(a, 4), true);

            var sheet = workbook.ActiveSheet;
            sheet.get_Range("A1").Formula = model;
            sheet.get_Range("B1").Formula = "=SCVALUE(A1,\"" + variable + "\",\"" + unit + "\",\"" + simulation + "\")";

            // The refresh runs on a worker: it has begun once the ribbon's buttons are disabled, and
            // ended once they are enabled again.
            Button(ribbon, "refreshButton").PerformClick();
            var watch = Stopwatch.StartNew();
            while (excel.Interactive && Button(ribbon, "refreshButton").Enabled && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Thread.Sleep(10);
            }

            while ((!excel.Interactive || !Button(ribbon, "refreshButton").Enabled) && watch.Elapsed < TimeSpan.FromSeconds(60))
            {
                Thread.Sleep(100);
            }

            foreach (var address in new[] { "A1", "B1" })
            {
                Console.WriteLine("{0}  {1,-50} {2}", address, sheet.get_Range(address).Formula, sheet.get_Range(address).Value);
            }

            addIn.Stop();
        }

        private static string Text(object[] arguments, int index)
        {
            return index < arguments.Length ? Convert.ToString(arguments[index]) ?? string.Empty : string.Empty;
        }

        private static RibbonButton Button(RibbonBase ribbon, string name)
        {
            return ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>().Single(b => b.Name == name);
        }
    }
}
