/*
 * Diagram printing service that prints at 300 by 300 DPI through a SimCanvasPrintManager and
 * refuses a print request with no elements.
 */
using System.Linq;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.View.Automation
{
    internal class DiagramPrintingService : PrintingService
    {
        internal DiagramPrintingService()
        {
            DPIX = 300;
            DPIY = 300;
            PrintManager = new SimCanvasPrintManager(this);
        }

        protected override void GetPrintInfo(PrintInfo args)
        {
            // With nothing to print the request is cancelled before the base class sees it.
            if (!args.Elements.Any())
            {
                args.Cancel = true;
            }
            else
            {
                base.GetPrintInfo(args);
            }
        }
    }
}
