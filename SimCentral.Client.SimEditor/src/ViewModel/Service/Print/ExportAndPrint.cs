/*
 * Exported through MEF as a non-shared ISimEditorPlugin, ExportAndPrint connects a simulation
 * canvas to printing, PNG export and page settings. Initialize must run first: it stores the
 * canvas and view model, gives the canvas a new DiagramPrintingService, records the print spooler
 * status, chooses export settings, builds the commands and subscribes to the canvas Printing event
 * and the progress dialog's cancel event. A print request goes from PrintCommand to Print, then to
 * PrintingService.Print. The canvas then raises Printing events that pass through PrintingEvent
 * and TriggerOrCancelPrint into PrintingSimulation, which drives the progress dialog. The
 * isCancelled flag, the last page size and IsPageSettingsMappedToDefault are shared across these
 * calls, and Dispose removes both event subscriptions.
 */
using SimCentral.Client.View.CopyPaste;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel.Print;
using SimCentral.Client.DataServices.Interfaces.Print;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.View.Automation;
using SimCentral.Client.Utilities;
using Syncfusion.UI.Xaml.Diagram;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Printing;
using PageOrientation = Syncfusion.UI.Xaml.Diagram.PageOrientation;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Print
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExportAndPrint : NotificationObject, ISimEditorPlugin
    {
        /// <summary>
        /// Set in Initialize and cleared in Dispose, so every member except the constructor relies
        /// on Initialize having run.
        /// </summary>
        private ISimCanvas attachedCanvas;

        /// <summary>
        /// Its IsMainFlowsheetViewModel flag decides whether export writes a temporary PNG file or
        /// a thumbnail kept in memory.
        /// </summary>
        ISimulationEditorDiagramViewModel simEditorDiagramViewModel;

        private readonly IProgressWaitDialogService progressDialogService;

        /// <summary>
        /// Read once in the constructor and used as the export command's CanExecute result, so a
        /// later change to the feature flag is not seen by this instance.
        /// </summary>
        private readonly bool exportFeaturesIsOn;

        /// <summary>
        /// Resolves IPrintUOW from ServiceProvider on first use in TogglePageBreak; the
        /// null-conditional call there skips persistence if no service is returned.
        /// </summary>
        private readonly Lazy<IPrintUOW> printUOW = new Lazy<IPrintUOW>(
            () => ServiceProvider.GetService<IPrintUOW>(ServiceProvider.Instance));

        /// <summary>
        /// Multiplied by the ratio in UpdatePage, so a ratio of 1 gives a canvas PrintScale of
        /// 0.65.
        /// </summary>
        private const double ScalingConstant = 0.65;

        /// <summary>
        /// Set by the progress dialog's cancel event and read by the next Printing event, which
        /// cancels the job and then clears the flag.
        /// </summary>
        internal bool IsCancelled { get { return isCancelled; } }
        private bool isCancelled = false;

        /// <summary>
        /// The page size last applied by UpdatePage, already swapped for landscape; a cancelled
        /// print puts these values back on the canvas.
        /// </summary>
        private double pageWidth;
        private double pageHeight;

        private PrintStatus printStatus;

        /// <summary>
        /// Spooler status at the time the current printing service was created; Print compares it
        /// with a fresh reading to decide whether to recreate the service.
        /// </summary>
        private ServiceControllerStatus printSpoolerStatus;

        [ImportingConstructor]
        public ExportAndPrint(IProgressWaitDialogService progressDialogService, IExperimentalFeatures experimentalFeatures)
        {
            this.progressDialogService = progressDialogService;
            // The same feature name is declared on AllowDiscoveringFeature.
            exportFeaturesIsOn = experimentalFeatures.IsExperimentalFeatureOn("Canvas+Export");
        }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            // Only the canvas is checked here; the view model is dereferenced right away in
            // InitializeExportSettings.
            canvas.ThrowIfNullArgument("canvas", "");

            this.simEditorDiagramViewModel = viewModel;

            this.attachedCanvas = canvas;
            // The canvas and this plugin share one DiagramPrintingService instance, and
            // SetDefaultPageSettings below uses it through PrintingService, so this assignment
            // must come first.
            this.attachedCanvas.PrintingService = new DiagramPrintingService();
            this.PrintingService = this.attachedCanvas.PrintingService;
            printSpoolerStatus = GetPrintSpoolerStatus();
            // Export settings must exist before the export command runs, because the command
            // writes the encoder into them.
            InitializeExportSettings();

            InitializePrintEventsAndCommands();

            // Removed again in Dispose, so the dialog does not keep this plugin alive.
            this.progressDialogService.CancelEvent += OnCancel;

            canvas.ScrollSettings.MinZoom = 0.2;

            // Runs last, because it needs both the canvas page settings and the printing service
            // created above.
            SetDefaultPageSettings();
        }

        /// <summary>
        /// On the main flowsheet, export writes a 1000 by 1000 PNG to simcentral.png in the folder
        /// named by %TMP%; if TMP is undefined, ExpandEnvironmentVariables leaves the text
        /// unchanged. On other flowsheets, export renders a 250 by 250 image into a MemoryStream
        /// that the export command turns into a thumbnail.
        /// </summary>
        private void InitializeExportSettings()
        {
            //Export only works from main flowsheet.
            if (simEditorDiagramViewModel.IsMainFlowsheetViewModel)
            {
                attachedCanvas.ExportSettings = new ExportSettings
                {
                    ImageSize = new Size(1000, 1000),
                    ExportBackground = null,
                    ExportMode = ExportMode.Download,
                    FileName = Environment.ExpandEnvironmentVariables(@"%TMP%\simcentral.png")
                };
            }
            else
            {
                attachedCanvas.ExportSettings = new ExportSettings
                {
                    ImageSize = new Size(250, 250),
                    ExportBackground = null,
                    ExportMode = ExportMode.Download,
                    ExportStream = new MemoryStream()
                };
            }
        }

        /// <summary>
        /// Only sets the flag; the cancellation itself happens on the next Printing event.
        /// </summary>
        private void OnCancel(object sender, EventArgs e)
        {
            isCancelled = true;
        }

        /// <summary>
        /// Builds both commands and hooks the canvas Printing event that feeds PrintingEvent;
        /// Dispose removes that handler.
        /// </summary>
        private void InitializePrintEventsAndCommands()
        {
            // Print is always executable; the print dialog shown by the printing service handles
            // printer choice.
            PrintCommand = new DelegateCommand(Print, () => true);

            // Export first forces the default page settings, sets a PNG encoder and exports. On a
            // sub-flowsheet it then turns the stream into a thumbnail. CanExecute returns the
            // experimental flag, so Ctrl+E does nothing while the feature is off.
            ExportCommand = new DelegateCommand(() =>
            {
                UpdatePageSettingsToDefault();

                attachedCanvas.ExportSettings.ExportBitmapEncoder = new PngBitmapEncoder();

                attachedCanvas.Export();

                if (!simEditorDiagramViewModel.IsMainFlowsheetViewModel)
                {
                    byte[] previewArray;

                    using (var stream = new MemoryStream())
                    {
                        // After writing, the stream position sits at its end, and CopyTo copies
                        // from the current position, so without this rewind the thumbnail would be
                        // empty.
                        attachedCanvas.ExportSettings.ExportStream.Seek(0, SeekOrigin.Begin);
                        attachedCanvas.ExportSettings.ExportStream.CopyTo(stream);
                        previewArray = stream.ToArray();
                    }

                    // The PNG bytes are stored as Base64 text under the "Thumbnail" graphical
                    // property of the flowsheet.
                    Dictionary<string, string> newGraphicalProperties = new Dictionary<string, string>
                        {
                            {"Thumbnail", Convert.ToBase64String(previewArray) }
                        };

                    simEditorDiagramViewModel.GraphicalFlowsheet.UpdateGraphicalProperties(newGraphicalProperties);
                    // A fresh stream per export keeps the next thumbnail from being written into
                    // or mixed with the previous image bytes.
                    attachedCanvas.ExportSettings.ExportStream = new MemoryStream();
                }

            }, () => exportFeaturesIsOn);

            ((IGraphInfo)attachedCanvas.Info).Printing += PrintingEvent;
        }

        /// <summary>
        /// If a cancel is pending, the event is marked cancelled. TriggerOrCancelPrint then clears
        /// the flag and reports false, so one cancel request stops one job and the custom media
        /// size is not used.
        /// </summary>
        private void PrintingEvent(object sender, PrintingEventArgs args)
        {
            if (isCancelled)
            {
                args.Cancel = true;
            }

            TriggerOrCancelPrint(args.PrintState, args.TotalPrintCount, args.CurrentPrintPage, args.PrintDialog, args.SelectedPageMediaSizeName, out bool canUsePageMediaSize);
            args.CanUseCustomPageMediaSize = canUsePageMediaSize;
        }

        /// <summary>
        /// The out value starts as false and becomes true only when the Started stage matches a
        /// custom page size.
        /// </summary>
        internal void TriggerOrCancelPrint(PrintStatus status, int totalPrintCount, int currentPrintPage, PrintDialog dialog, string mediaPageSize, out bool canUsePageMediaSize)
        {
            canUsePageMediaSize = false;
            if (isCancelled)
            {
                isCancelled = false;
                return;
            }

            // When printing PageRange from and PageRange to are always 0, so not doing anything in that case.
            UpdatePageCountFromPageRange(ref totalPrintCount, ref currentPrintPage, dialog);

            PrintingSimulation(status, totalPrintCount, currentPrintPage, dialog, mediaPageSize, out canUsePageMediaSize);
        }

        /// <summary>
        /// Rebases the counts to the chosen range so the progress window counts from 1. For
        /// example, pages 3 to 5 with the current page at 4 give a total of 3 and a current page of
        /// 2.
        /// </summary>
        private static void UpdatePageCountFromPageRange(ref int totalPrintCount, ref int currentPrintPage, PrintDialog dialog)
        {
            if (dialog != null)
            {
                var pageRange = dialog.PageRange;

                // A range of 0 to 0 means no range was chosen, so the counts pass through
                // unchanged.
                if (pageRange.PageFrom == 0 && pageRange.PageTo == 0)
                {
                    return;
                }

                // this makes sure "printProgressWindow" counts correctly
                totalPrintCount = pageRange.PageTo - pageRange.PageFrom + 1;

                // this makes sure "printProgressWindow" counts correctly
                currentPrintPage = currentPrintPage - pageRange.PageFrom + 1;
            }
        }

        /// <summary>
        /// Maps each print stage to the progress dialog; the Started stage needs a non-null dialog
        /// and media name, because both are dereferenced there.
        /// </summary>
        internal void PrintingSimulation(PrintStatus status, int totalPrintCount, int currentPrintPage, PrintDialog dialog, string mediaPageSize, out bool canUsePageMediaSize)
        {
            canUsePageMediaSize = false;
            // The setter raises PrintStatus change notification for every stage, even when the
            // value repeats.
            this.PrintStatus = status;

            switch (status)
            {
                case PrintStatus.Started:
                    // Custom PageSize dont need to be set for each print job. This will set it for all.
                    var customSizes = PrintUtilities.GetCustomSizes(dialog.PrintQueue.Name);
                    foreach (var customSize in customSizes)
                    {
                        if (mediaPageSize.Contains(customSize.Key))
                        {
                            var pageSize = customSize.Value;
                            var customPageSize = new PageMediaSize(PageMediaSizeName.Unknown,
                                pageSize.Width, pageSize.Height);
                            dialog.PrintTicket.PageMediaSize = customPageSize;

                            canUsePageMediaSize = true;
                            break;
                        }
                    }

                    // Total pages come from UpdatePageCountFromPageRange, so a ranged print shows
                    // the size of the range, not of the whole document.
                    progressDialogService.Start(SimEditorResources.PrintProgressDialogTitle,
                        SimEditorResources.PrintDialogProgressString, totalPrintCount);
                    // Blocks the calling thread for half a second after the dialog starts.
                    Thread.Sleep(500);
                    break;
                case PrintStatus.Processing:
                    progressDialogService.Update(SimEditorResources.PrintDialogPagePreparedProgressString, currentPrintPage);
                    break;
                case PrintStatus.PagesPrepared:
                    progressDialogService.Update(SimEditorResources.PrintDialogProgressString);
                    break;
                case PrintStatus.Finished:
                case PrintStatus.Canceled:
                    if (status == PrintStatus.Canceled)
                    {
                        // Cancelling restores the size last set by UpdatePage and the
                        // multiple-page scale index, undoing any page changes made during the
                        // print.
                        attachedCanvas.PageSettings.PageHeight = this.pageHeight;
                        attachedCanvas.PageSettings.PageWidth = this.pageWidth;
                        this.PrintingService.PrintManager.SelectedScaleIndex = 1;
                    }

                    // Stop is called only if Start ran, because a job can finish or cancel before
                    // reaching Started.
                    if (progressDialogService.IsStarted())
                    {
                        progressDialogService.Stop();
                    }
                    break;
                default:
                    break;
            }
        }

        private void SetDefaultPageSettings()
        {
            this.attachedCanvas.PageSettings.MultiplePage = true;

            // Clearing the flag makes the next print, export or page-break toggle apply the first
            // page size in portrait through UpdatePageSettingsToDefault.
            this.IsPageSettingsMappedToDefault = false;
            attachedCanvas.PageSettings.PrintMargin = new Thickness(0);
            // Index 1 matches UpdateSingleOrMultiplePage(false), the multiple-page mode set just
            // above.
            PrintingService.PrintManager.SelectedScaleIndex = 1;
        }

        /// <summary>
        /// Gets information if the Print Spooler is started, stopped, starting, stopping etc.,
        /// </summary>
        private static ServiceControllerStatus GetPrintSpoolerStatus()
        {
            // Any exception from opening or querying the service is treated as Stopped, so this
            // never throws.
            try
            {
                using (var service = new ServiceController("Print Spooler"))
                {
                    return service.Status;
                }
            }
            catch
            {
                // ignore exceptions here
            }

            return ServiceControllerStatus.Stopped;
        }

        /// <summary>
        /// Forces the default page settings, then checks the spooler. If its status differs from
        /// the one recorded when the current printing service was created (for example, Stopped at
        /// Initialize and Running now), a new service replaces it on both canvas and plugin, with
        /// the scale index reset to multiple pages.
        /// </summary>
        private void Print()
        {
            UpdatePageSettingsToDefault();

            var currentSpoolerStatus = GetPrintSpoolerStatus();
            if (currentSpoolerStatus != printSpoolerStatus)
            {
                attachedCanvas.PrintingService = new DiagramPrintingService();
                this.PrintingService = attachedCanvas.PrintingService;
                this.PrintingService.PrintManager.SelectedScaleIndex = 1;
                printSpoolerStatus = currentSpoolerStatus;
            }
            // Setting ShowDialog makes the printer dialog appear before printing starts.
            this.PrintingService.ShowDialog = true;
            this.PrintingService.Print();
        }

        /// <summary>
        /// Persistence of page breaks
        /// </summary>
        /// <param name="subFlowSheetName"></param>
        public void TogglePageBreak(string subFlowSheetName)
        {
            // Sends the opposite of the canvas's current ShowPageBreaks value for persistence; the
            // canvas itself only changes through UpdatePageBreak.
            UpdatePageSettingsToDefault();

            printUOW.Value?.UpdatePageBreak(subFlowSheetName, !this.attachedCanvas.PageSettings.ShowPageBreaks);
        }

        /// <summary>
        /// Applies the first entry of PrintGroupViewModel.PageSizes in portrait at ratio 1, giving
        /// PrintScale 0.65, unless UpdatePage has already run since the last reset. First() throws
        /// if PageSizes is empty.
        /// </summary>
        private void UpdatePageSettingsToDefault()
        {
            if (!IsPageSettingsMappedToDefault)
            {
                UpdatePage(1, PrintGroupViewModel.PageSizes.First(), PageOrientation.Portrait);
            }
        }

        #region ISimEditor Plugin Properties

        /// <summary>
        /// Replaced in Print when the spooler status changes, so keeping an earlier reference can
        /// leave a caller with a stale service.
        /// </summary>
        public PrintingService PrintingService { get; private set; }

        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.P)]
        public ICommand PrintCommand { get; private set; }

        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.E)]
        public ICommand ExportCommand { get; private set; }

        #endregion ISimEditor Plugin Properties

        #region ISimEditor Plugin Members

        /// <summary>
        /// This text is not derived from the GestureCommand attribute, so changing either one needs
        /// the other changed too.
        /// </summary>
        public static string PrintCommandInputGestureHelper { get; } = "Ctrl+P";

        public static string ExportCommandInputGestureHelper { get; } = "Ctrl+E";

        /// <summary>
        /// Set true by UpdatePage and false by SetDefaultPageSettings; UpdatePageSettingsToDefault
        /// checks it.
        /// </summary>
        internal bool IsPageSettingsMappedToDefault { get; set; }

        public PrintStatus PrintStatus
        {
            get
            {
                return this.printStatus;
            }
            set
            {
                this.printStatus = value;
                this.OnPropertyChanged("PrintStatus");
            }
        }

        #endregion ISimEditor Plugin Members

        /// <summary>
        /// Both event handlers are removed before the canvas reference is cleared, because removing
        /// the Printing handler needs attachedCanvas.Info.
        /// </summary>
        public void Dispose()
        {
            this.PrintingService = null;
            ExportCommand = null;
            PrintCommand = null;
            this.attachedCanvas.ExportSettings = null;
            ((IGraphInfo)this.attachedCanvas.Info).Printing -= PrintingEvent;
            progressDialogService.CancelEvent -= OnCancel;
            this.attachedCanvas = null;
            simEditorDiagramViewModel = null;
        }

        /// <summary>
        /// Landscape swaps width and height. For example, a page 800 wide and 1100 high in
        /// landscape gives width 1100 and height 800, and a ratio of 2 gives a PrintScale of 1.3.
        /// The swapped size is kept so a cancelled print can restore it.
        /// </summary>
        public void UpdatePage(double ratio, PageInfo page, PageOrientation orientation)
        {
            this.pageWidth = page.Width;
            this.pageHeight = page.Height;
            if (orientation == PageOrientation.Landscape)
            {
                pageWidth = page.Height;
                pageHeight = page.Width;
            }

            attachedCanvas.PageSettings.PageHeight = this.pageHeight;
            attachedCanvas.PageSettings.PageWidth = this.pageWidth;
            attachedCanvas.PageSettings.PrintScale = ratio * ScalingConstant;
            IsPageSettingsMappedToDefault = true;
        }

        public void UpdatePageBreak(bool showPageBreak)
        {
            // Changes only the canvas display; persistence goes through TogglePageBreak.
            attachedCanvas.PageSettings.ShowPageBreaks = showPageBreak;
        }

        public void UpdateSingleOrMultiplePage(bool isSinglePage)
        {
            // Index 0 means single page and 1 means multiple pages, the same value used by the
            // defaults and by cancellation.
            PrintingService.PrintManager.SelectedScaleIndex = isSinglePage ? 0 : 1;
        }
    }
}
