/*
 * Backs the print controls of a simulation ribbon by tracking the main layout's selected
 * simulation and the print settings (page size, orientation, scale, page breaks, single or
 * multiple pages) of its active flowsheet. Settings are read from a print-info object for that
 * flowsheet and written through a lazily resolved print unit of work, keyed by the graphical
 * sub-flowsheet name. Changes raised by the print info go through mappings built once for this
 * type, which drive this view model's notifications and its DependsOn-marked update methods, and
 * those push values to the flowsheet's ExportAndPrint plugin. After a print completes, page
 * choices made in the print dialog are read back and stored. While no print info exists, fixed
 * defaults are reported and setters do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel.Print;
using SimCentral.Client.DataServices.Interfaces.Print;
using SimCentral.Client.ViewModel.Interfaces;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.Windows.Shared.Printing;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Print
{
    /// <summary> This class is a viewmodel for the PrintGroup ribbon on the Simulation tab. </summary>
    [Export(typeof (PrintGroupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PrintGroupViewModel : IxvotoViewModelBase, IDisposable
    {
        /// <summary>
        /// Built once in the static constructor and shared by every instance; used to turn
        /// print-info property names into this view model's notifications.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        /// <summary>
        /// Companion to PropertiesMapping, used to pick which update methods run for a given
        /// print-info property change.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;
        private readonly IMainLayoutViewModel mainLayoutViewModel;
        /// <summary>
        /// Fallback scale returned by PageRatio while no print info is loaded; set to 1 in the
        /// constructor.
        /// </summary>
        private readonly double ratio;
        /// <summary>
        /// Fallback page returned by PageSize while no print info is loaded; set to the first
        /// PageSizes entry in the constructor.
        /// </summary>
        private readonly PageInfo pageSize;
        private readonly Syncfusion.UI.Xaml.Diagram.PageOrientation pageOrientation;
        /// <summary>
        /// Settings of the active flowsheet, or null; its handler is attached in RefreshPrintGroup
        /// and removed in UnSubscribe, which must run before this is replaced.
        /// </summary>
        private IPrintInfo printInfo;
        /// <summary>
        /// Kept so the handler is removed from the same plugin it was added to, even if
        /// PrintService later resolves to a different instance.
        /// </summary>
        private ExportAndPrint subscribedPrintService;
        /// <summary>
        /// Last seen selection, so its handler can be detached when the selection changes or on
        /// Dispose.
        /// </summary>
        private ISimulationViewModel selectedViewModel;
        /// <summary>
        /// Resolved from the service provider on first use, so no lookup happens until a setting is
        /// written.
        /// </summary>
        private readonly Lazy<IPrintUOW> printUOW;

        static PrintGroupViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<PrintGroupViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<PrintGroupViewModel>();

            // Each entry gives the portrait height first, then the width; the first entry is the
            // default page, and the dimension pairs must stay unique because
            // UpdatePagePropertiesFromPrintService finds a page by its rounded size.
            PageSizes = new[]
            {
                new PageInfo(1123, 794, PageMediaSizeName.ISOA4, paperSizeUnits: PaperSizeUnit.Standard,
                    displayName:
                    SimEditorResources.A4),
                new PageInfo(1587, 1123, PageMediaSizeName.ISOA3, paperSizeUnits: PaperSizeUnit.Standard,
                    displayName:
                    SimEditorResources.A3),
                new PageInfo(2245, 1587, PageMediaSizeName.ISOA2, paperSizeUnits: PaperSizeUnit.Standard,
                    displayName:
                    SimEditorResources.A2),
                new PageInfo(3179, 2245, PageMediaSizeName.ISOA1, paperSizeUnits: PaperSizeUnit.Standard,
                    displayName:
                    SimEditorResources.A1),
                new PageInfo(4494, 3179, PageMediaSizeName.ISOA0, paperSizeUnits: PaperSizeUnit.Standard,
                    displayName:
                    SimEditorResources.A0),
                new PageInfo(1056, 816, PageMediaSizeName.NorthAmericaLetter, paperSizeUnits: PaperSizeUnit.US,
                    displayName:
                    SimEditorResources.Letter),
                new PageInfo(1344, 816, PageMediaSizeName.NorthAmericaLegal, paperSizeUnits: PaperSizeUnit.US,
                    displayName:
                    SimEditorResources.Legal),
                new PageInfo(1632, 1056, PageMediaSizeName.NorthAmericaTabloid, paperSizeUnits: PaperSizeUnit.US,
                    displayName:
                    SimEditorResources.ANSIB),
                new PageInfo(2112, 1632, PageMediaSizeName.NorthAmericaCSheet, paperSizeUnits: PaperSizeUnit.US,
                    displayName:
                    SimEditorResources.ANSIC),
                new PageInfo(3264, 2112, PageMediaSizeName.NorthAmericaDSheet, paperSizeUnits: PaperSizeUnit.US,
                    displayName:
                    SimEditorResources.ANSID)
            };

            // Fixed choices offered for orientation, shared by all instances.
            PageOrientations = new[]
            {
                Syncfusion.UI.Xaml.Diagram.PageOrientation.Portrait,
                Syncfusion.UI.Xaml.Diagram.PageOrientation.Landscape
            };
        }

        [ImportingConstructor]
        public PrintGroupViewModel(IMainLayoutViewModel mainLayoutViewModel)
        {
            this.mainLayoutViewModel = mainLayoutViewModel;
            // Deferred so the service provider is queried only when a setting is first stored.
            this.printUOW = new Lazy<IPrintUOW>(() =>
                DependencyContainer.ServiceProvider.GetService<IPrintUOW>(DependencyContainer.ServiceProvider.Instance));

            // Runs on every main layout property change, not only selection changes, so
            // selectedViewModel is refreshed each time.
            this.mainLayoutViewModel.PropertyChanged += (_, args) =>
            {
                var previousViewModel = this.selectedViewModel;
                this.selectedViewModel = this.mainLayoutViewModel.SelectedSimViewModel;
                // Detaches from the old simulation only when the selection really changed, so the
                // current one keeps its handler.
                if (previousViewModel != null && !ReferenceEquals(previousViewModel, this.selectedViewModel))
                {
                    previousViewModel.PropertyChanged -= this.SelectedViewModelPropertyChanged;
                }

                // Print info is reloaded only when the selection itself changed; other properties
                // just refresh HasOpenFlowsheet below.
                if (args.PropertyName == nameof(IMainLayoutViewModel.SelectedSimViewModel))
                {
                    if (this.selectedViewModel != null)
                    {
                        this.RefreshPrintGroup();

                        // Removing before adding keeps a single subscription when the same
                        // simulation is selected again.
                        this.selectedViewModel.PropertyChanged -= this.SelectedViewModelPropertyChanged;
                        this.selectedViewModel.PropertyChanged += this.SelectedViewModelPropertyChanged;
                    }
                }

                this.OnPropertyChanged(nameof(this.HasOpenFlowsheet));
            };

            // Both commands are enabled only while a simulation is selected, because PrintService
            // and GetSubFlowSheetName dereference SelectedSimViewModel.
            this.PrintCommand = new DelegateCommand(() => this.PrintService.PrintCommand.Execute(null),
                () => this.mainLayoutViewModel.SelectedSimViewModel != null);
            this.PaginationCommand = new DelegateCommand(() => this.PrintService.TogglePageBreak(GetSubFlowSheetName()),
                () => this.mainLayoutViewModel.SelectedSimViewModel != null);

            this.ratio = 1;
            this.pageSize = PageSizes.First();
            this.pageOrientation = Syncfusion.UI.Xaml.Diagram.PageOrientation.Portrait;
        }

        /// <summary>
        /// Forwards each print-info change to the shared mappings so the matching properties are
        /// re-raised and the matching update methods run.
        /// </summary>
        private void OnPrintInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary> Ensures page size values matched selected page.
        /// Resolve condition when page is selected via print popup menu (not ribbon) to update PrintInfoValues </summary>
        private void UpdatePagePropertiesFromPrintService()
        {
            // Nothing is read back if the plugin, its printing service or its print manager is
            // missing.
            if (this.PrintService?.PrintingService?.PrintManager == null)
            {
                return;
            }

            var newOrientation = this.PrintService.PrintingService.PrintManager.PageOrientation;
            var selectedPageHeight = this.PrintService.PrintingService.PrintManager.PageHeight;
            var selectedPageWidth = this.PrintService.PrintingService.PrintManager.PageWidth;
            // The orientation is stored only when it differs from the current one and print info
            // exists to receive it.
            if (PageOrientation != newOrientation && this.printInfo != null)
            {
                this.printUOW.Value.UpdatePageOrientation(GetSubFlowSheetName(),
                    newOrientation == Syncfusion.UI.Xaml.Diagram.PageOrientation.Landscape
                        ? true
                        : false);
            }

            // PageSizes holds portrait dimensions, so in landscape the manager's width is compared
            // with Height; for example a landscape manager width of 1122.6 and height of 793.7
            // round to 1123 and 794 and match the first entry.
            PageInfo pageInfo = null;
            if (newOrientation == Syncfusion.UI.Xaml.Diagram.PageOrientation.Portrait)
            {
                pageInfo = PageSizes.FirstOrDefault(p =>
                    p.Height == (int) Math.Round(selectedPageHeight) &&
                    p.Width == (int) Math.Round(selectedPageWidth));
            }
            else
            {
                pageInfo = PageSizes.FirstOrDefault(p =>
                    p.Height == (int) Math.Round(selectedPageWidth) &&
                    p.Width == (int) Math.Round(selectedPageHeight));
            }

            // A size matching no entry, or the page already selected, leaves the stored page size
            // unchanged.
            if (pageInfo != null && !string.Equals(pageInfo.UserName, PageSize.UserName, StringComparison.Ordinal) &&
                this.printInfo != null)
            {
                this.printUOW.Value.UpdatePageSize(GetSubFlowSheetName(), pageInfo.UserName);
            }

            // update scale SelectedScaleIndex because we want 'multiple pages' to be selected in dropdown
            this.SelectedScaleIndex = this.PrintService.PrintingService.PrintManager.SelectedScaleIndex;
        }

        private void SelectedViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the active or main flowsheet makes the print settings point at
            // another flowsheet, so only these names trigger a reload.
            if (e.PropertyName.Equals("ActiveFlowsheetViewModel", StringComparison.Ordinal) || e.PropertyName.Equals(
                "MainFlowsheetViewModel", StringComparison.Ordinal))
            {
                this.RefreshPrintGroup();
            }
        }

        private void RefreshPrintGroup()
        {
            // Callers ensure a simulation is selected; with no active flowsheet nothing changes
            // and the previous subscriptions stay in place.
            if (this.mainLayoutViewModel.SelectedSimViewModel.ActiveFlowsheetViewModel != null)
            {
                // Detaching first prevents handlers from piling up on the old print info and
                // plugin.
                this.UnSubscribe();

                // The graphical flowsheet's print info is preferred; the plain flowsheet is used
                // only when there is no graphical one.
                this.printInfo =
                    this.mainLayoutViewModel.SelectedSimViewModel.ActiveFlowsheetViewModel.GraphicalFlowsheet != null
                        ? PrintInfoHelper.GetPrintInfo(
                            this.mainLayoutViewModel.SelectedSimViewModel.ActiveFlowsheetViewModel
                                .GraphicalFlowsheet)
                        : PrintInfoHelper.GetPrintInfo(
                            this.mainLayoutViewModel.SelectedSimViewModel.ActiveFlowsheetViewModel.Flowsheet);

                if (this.printInfo != null)
                {
                    this.printInfo.PropertyChanged += this.OnPrintInfoPropertyChanged;
                }

                // Runs after printInfo is assigned so the notifications and plugin updates use the
                // new flowsheet's values.
                this.Subscribe();

                this.OnPropertyChanged(nameof(this.HasOpenFlowsheet));

                // The plugin is recorded here so UnSubscribe can later detach from this exact
                // instance.
                this.subscribedPrintService = this.PrintService;
                this.subscribedPrintService.PropertyChanged += this.OnPrintServicePropertyChanged;
            }
        }

        #region API for SimulationRibbonView

        private void OnPrintServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reading back only after a completed print picks up choices made in the print popup
            // rather than on the ribbon.
            if (e.PropertyName == nameof(this.PrintService.PrintStatus) &&
                this.PrintService.PrintStatus == Syncfusion.UI.Xaml.Diagram.PrintStatus.Completed)
            {
                this.UpdatePagePropertiesFromPrintService();
            }
        }

        #endregion

        #region Commands

        /// <summary> Disconnect from property changes. </summary>
        private void UnSubscribe()
        {
            // Clears printInfo after detaching, so the getters fall back to defaults until the
            // next refresh.
            if (this.printInfo != null)
            {
                this.printInfo.PropertyChanged -= this.OnPrintInfoPropertyChanged;
            }

            this.printInfo = null;
            if (this.subscribedPrintService != null)
            {
                this.subscribedPrintService.PropertyChanged -= this.OnPrintServicePropertyChanged;
                this.subscribedPrintService = null;
            }
        }

        /// <summary>  Connect to property changes in 'this viewmodel'. </summary>
        private void Subscribe()
        {
            // Raises notifications for all displayed settings and then pushes page break, single
            // or multiple page and page layout values to the plugin.
            this.OnPropertyChanged(nameof(this.PageSize));
            this.OnPropertyChanged(nameof(this.PageOrientation));
            this.OnPropertyChanged(nameof(this.PageRatio));
            this.OnPropertyChanged(nameof(this.PageScaleDisplayValue));
            this.UpdatePageBreak();
            this.UpdateSingleOrMultiplePage();
            this.UpdatePage();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True whenever a simulation is selected, even before any print info is loaded.
        /// </summary>
        public bool HasOpenFlowsheet => this.mainLayoutViewModel.SelectedSimViewModel != null;

        public ICommand PrintCommand { get; private set; }
        public ICommand PaginationCommand { get; private set; }

        [DependsOn("PageSize")]
        public PageInfo PageSize
        {
            get
            {
                // With print info, an empty stored name gives the first entry, and a stored name
                // matching no entry makes First throw InvalidOperationException.
                if (this.printInfo == null)
                {
                    return this.pageSize;
                }
                else
                {
                    if (string.IsNullOrEmpty(this.printInfo.PageSize))
                    {
                        return PageSizes.First();
                    }
                    else
                    {
                        return PageSizes.First(page =>
                            string.Equals(this.printInfo.PageSize, page.UserName, StringComparison.Ordinal));
                    }
                }
            }
            // Nothing is stored locally; the new value appears once the print info raises its
            // change, and without print info the value is ignored.
            set => this.SetPageSize(value);
        }

        private void SetPageSize(PageInfo value)
        {
            if (this.printInfo != null)
            {
                this.printUOW.Value.UpdatePageSize(GetSubFlowSheetName(), value.UserName);
            }
        }

        [DependsOn("IsLandscapeOrientation")]
        public Syncfusion.UI.Xaml.Diagram.PageOrientation PageOrientation
        {
            get
            {
                if (this.printInfo == null)
                {
                    return this.pageOrientation;
                }
                else
                {
                    // The stored landscape flag is the only source of orientation while print info
                    // is loaded.
                    return this.printInfo.IsLandscapeOrientation
                        ? Syncfusion.UI.Xaml.Diagram.PageOrientation.Landscape
                        : Syncfusion.UI.Xaml.Diagram.PageOrientation.Portrait;
                }
            }
            // Like PageSize, the setter only writes through the unit of work and is ignored
            // without print info.
            set => this.SetPageOrientation(value);
        }

        private void SetPageOrientation(Syncfusion.UI.Xaml.Diagram.PageOrientation value)
        {
            if (this.printInfo != null)
            {
                this.printUOW.Value.UpdatePageOrientation(GetSubFlowSheetName(),
                    value == Syncfusion.UI.Xaml.Diagram.PageOrientation.Landscape);
            }
        }

        private string GetSubFlowSheetName()
        {
            // Gives an empty name when the active flowsheet has no graphical flowsheet, and
            // requires a selected simulation.
            return this.mainLayoutViewModel.SelectedSimViewModel.ActiveFlowsheetViewModel?.GraphicalFlowsheet == null
                ? string.Empty
                : this.mainLayoutViewModel.SelectedSimViewModel.ActiveFlowsheetViewModel.GraphicalFlowsheet.Name;
        }

        public static IEnumerable<Syncfusion.UI.Xaml.Diagram.PageOrientation> PageOrientations { get; private set; }

        public static IEnumerable<PageInfo> PageSizes { get; private set; }

        [DependsOn("PageScale")]
        public double PageRatio
        {
            get
            {
                if (this.printInfo == null)
                {
                    return this.ratio;
                }
                else
                {
                    // PageScale is a percentage; for example 200 gives a ratio of 2, and zero or a
                    // negative value gives 1.
                    return this.printInfo.PageScale > 0
                        ? this.printInfo.PageScale / 100
                        : 1;
                }
            }
            set => this.SetPageRatio(value);
        }

        private void SetPageRatio(double value)
        {
            if (this.printInfo != null)
            {
                // Converts the ratio back to a whole percentage, for example 0.75 becomes 75.
                this.printUOW.Value.UpdatePageScale(GetSubFlowSheetName(), Convert.ToInt32(value * 100));
            }
        }

        /// <summary>
        /// Percentage shown in the ribbon, for example a ratio of 2 shows 200.
        /// </summary>
        [DependsOn("PageScale")]
        public int PageScaleDisplayValue => Convert.ToInt32(this.PageRatio * 100);

        [DependsOn("ShowPageBreak")]
        public void UpdatePageBreak()
        {
            // Without print info page breaks are turned off, and nothing happens when there is no
            // plugin.
            this.PrintService?.UpdatePageBreak(this.printInfo?.ShowPageBreak ?? false);
        }

        /// <summary>
        /// Write-only; the value comes from the print manager after a completed print and is
        /// stored, not kept here.
        /// </summary>
        public int SelectedScaleIndex
        {
            set
            {
                //if a scaling percentage has been picked from combobox, selected index == 0
                // Otherwise if "multiple pages" selected from comobox, selected index == 1
                this.printUOW.Value.UpdateSingleOrMultiplePage(GetSubFlowSheetName(), value == 0);
            }
        }

        [DependsOn("IsSinglePage")]
        public void UpdateSingleOrMultiplePage()
        {
            // Without print info the plugin is told false.
            this.PrintService?.UpdateSingleOrMultiplePage(this.printInfo?.IsSinglePage ?? false);
        }

        /// <summary>
        /// Resolved on every access from the selected flowsheet, so it follows flowsheet switches
        /// and throws NullReferenceException when no simulation is selected.
        /// </summary>
        public ExportAndPrint PrintService =>
            this.mainLayoutViewModel.SelectedSimViewModel.SelectedFlowsheetViewModel.GetPlugin<ExportAndPrint>();

        [DependsOn("PageSize", "PageScale", "IsLandscapeOrientation")]
        public void UpdatePage()
        {
            // The guard keeps PrintService from being resolved while no simulation is selected.
            if (this.HasOpenFlowsheet)
            {
                // The page is laid out from the current scale, size and orientation together, so a
                // change to any one of them refreshes all three.
                this.PrintService.UpdatePage(this.PageRatio, this.PageSize, this.PageOrientation);
            }
        }

        #endregion

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the handler on the selected simulation is removed here.
            if (disposing && this.selectedViewModel != null)
            {
                this.selectedViewModel.PropertyChanged -= this.SelectedViewModelPropertyChanged;
            }
        }
    }
}
