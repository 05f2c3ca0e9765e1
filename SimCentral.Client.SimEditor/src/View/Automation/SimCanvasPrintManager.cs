/*
 * Print manager that, after the base class handles a newly selected printer, appends that
 * printer's custom page sizes from PrintUtilities.GetCustomSizes to PageSizeOptions, skipping any
 * whose name already appears there.
 */
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.Windows.Shared.Printing;
using SimCentral.Client.SimEditor.ViewModel.Service.Print;

namespace SimCentral.Client.SimEditor.View.Automation
{
    public class SimCanvasPrintManager : DiagramPrintManager
    {
        public SimCanvasPrintManager(PrintingService printingService)
            : base(printingService)
        {
        }
        public override void OnSelectedPrinterChanged(PrintQueue printQueue)
        {
            base.OnSelectedPrinterChanged(printQueue);
            // Names are captured before adding, so each custom size is checked against the list as
            // it stood after the base call.
            List<string> actualPrinterPageSizeOptions = PageSizeOptions.Select(c => c.PageSizeName).ToList();
            var customSizes = PrintUtilities.GetCustomSizes(printQueue.Name);
            foreach (var customSize in customSizes)
            {
                if (!actualPrinterPageSizeOptions.Contains(customSize.Key))
                {
                    PageSizeOptions.Add(new PrintPageSize() { PageSizeName = customSize.Key, Size = customSize.Value });
                }
            }
        }
    }
}
