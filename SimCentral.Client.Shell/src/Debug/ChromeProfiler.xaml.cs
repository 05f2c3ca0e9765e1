namespace SimCentral.Client.Shell.Debug
{
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using Infragistics.Windows.Ribbon;
    using SimCentral.Client.IUIServices.Ribbon;

    /// <summary>Interaction logic for ChromeProfiler.xaml</summary>
    [GroupExtension("DebugTag", int.MaxValue)]
    [ExcludeFromCodeCoverage]
    [SimCentralChromeTraceSetting]
    public partial class ChromeProfiler : RibbonGroup
    {
        /// <summary>Initializes a new instance of the <see cref="ChromeProfiler"/> class.</summary>
        /// <param name="viewModel">The viewModel</param>
        [ImportingConstructor]
        public ChromeProfiler(ChromeProfilerViewModel viewModel)
        {
            // The view model is set after InitializeComponent so bindings in the markup pick it
            // up.
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
