// Stand-in for SfDiagram's printing (Syncfusion.SfDiagram.WPF, commercial, not served here): the
// printing service prints the diagram's items through WPF's PrintDialog, on one page (scale index
// 0: fitted to the page) or at their own size (clipped to the page), and reports each step through
// the diagram info's Printing event; the print manager holds the page settings and sizes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Windows.Shared.Printing;

namespace Syncfusion.UI.Xaml.Diagram
{
    public class PrintingService
    {
        public double DPIX { get; set; } = 96;

        public double DPIY { get; set; } = 96;

        public DiagramPrintManager PrintManager { get; set; }

        public bool ShowDialog { get; set; }

        /// <summary>Set by the diagram this service is given to.</summary>
        internal SfDiagram Diagram { get; set; }

        /// <summary>Lets a subclass look at (and cancel) what is about to be printed.</summary>
        protected virtual void GetPrintInfo(PrintInfo args)
        {
        }

        public void Print()
        {
            var diagram = Diagram;
            if (diagram == null)
            {
                return;
            }

            if (Report(diagram, new PrintingEventArgs { PrintState = PrintStatus.Started }))
            {
                return;
            }

            var info = new PrintInfo { Elements = diagram.ItemsCanvas.Children.OfType<UIElement>().ToList() };
            GetPrintInfo(info);
            var dialog = new PrintDialog();
            if (info.Cancel || (ShowDialog && dialog.ShowDialog() != true))
            {
                Report(diagram, new PrintingEventArgs { PrintState = PrintStatus.Canceled });
                return;
            }

            PrintManager?.OnSelectedPrinterChanged(dialog.PrintQueue);
            var mediaSize = dialog.PrintTicket?.PageMediaSize?.PageMediaSizeName?.ToString();
            var prepared = new PrintingEventArgs
            {
                PrintState = PrintStatus.PagesPrepared,
                TotalPrintCount = 1,
                PrintDialog = dialog,
                SelectedPageMediaSizeName = mediaSize,
            };
            if (Report(diagram, prepared) || Report(diagram, new PrintingEventArgs { PrintState = PrintStatus.Processing, TotalPrintCount = 1, CurrentPrintPage = 1, PrintDialog = dialog, SelectedPageMediaSizeName = mediaSize }))
            {
                Report(diagram, new PrintingEventArgs { PrintState = PrintStatus.Canceled });
                return;
            }

            dialog.PrintVisual(CreatePage(diagram.ItemsCanvas, dialog), "Diagram");
            Report(diagram, new PrintingEventArgs { PrintState = PrintStatus.Finished, TotalPrintCount = 1, CurrentPrintPage = 1 });
            Report(diagram, new PrintingEventArgs { PrintState = PrintStatus.Completed, TotalPrintCount = 1, CurrentPrintPage = 1 });
        }

        private Visual CreatePage(Visual content, PrintDialog dialog)
        {
            var bounds = VisualTreeHelper.GetDescendantBounds(content);
            var page = new Rect(0, 0, dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            var target = bounds;
            if (PrintManager?.SelectedScaleIndex == 0 && !bounds.IsEmpty && bounds.Width > 0 && bounds.Height > 0)
            {
                var scale = Math.Min(page.Width / bounds.Width, page.Height / bounds.Height);
                target = new Rect(0, 0, bounds.Width * scale, bounds.Height * scale);
            }
            else if (!bounds.IsEmpty)
            {
                target = new Rect(0, 0, Math.Min(bounds.Width, page.Width), Math.Min(bounds.Height, page.Height));
                bounds = new Rect(bounds.X, bounds.Y, target.Width, target.Height);
            }

            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                if (!bounds.IsEmpty)
                {
                    context.DrawRectangle(new VisualBrush(content) { Viewbox = bounds, ViewboxUnits = BrushMappingMode.Absolute }, null, target);
                }
            }

            return visual;
        }

        /// <summary>Raises the diagram's Printing event; true when a handler cancelled.</summary>
        private static bool Report(SfDiagram diagram, PrintingEventArgs args)
        {
            diagram.OnPrinting(args);
            return args.Cancel;
        }
    }

    public class PrintInfo
    {
        public IList<UIElement> Elements { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>The page settings of a print job.</summary>
    public class DiagramPrintManager
    {
        public DiagramPrintManager(PrintingService printingService)
        {
            PrintingService = printingService;
        }

        public PrintingService PrintingService { get; }

        public PageOrientation PageOrientation { get; set; }

        public double PageWidth { get; set; } = 794;

        public double PageHeight { get; set; } = 1123;

        /// <summary>0 prints the diagram fitted to one page, 1 at its own size.</summary>
        public int SelectedScaleIndex { get; set; }

        public ObservableCollection<PrintPageSize> PageSizeOptions { get; } = new ObservableCollection<PrintPageSize>();

        /// <summary>Called when a printer is chosen for the job.</summary>
        public virtual void OnSelectedPrinterChanged(PrintQueue printQueue)
        {
        }
    }

    public class PrintingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }

        public PrintStatus PrintState { get; set; }

        public int TotalPrintCount { get; set; }

        public int CurrentPrintPage { get; set; }

        public PrintDialog PrintDialog { get; set; }

        public string SelectedPageMediaSizeName { get; set; }

        public bool CanUseCustomPageMediaSize { get; set; }
    }
}

namespace Syncfusion.Windows.Shared.Printing
{
    public class PrintPageSize
    {
        public string PageSizeName { get; set; }

        public Size Size { get; set; }
    }
}
