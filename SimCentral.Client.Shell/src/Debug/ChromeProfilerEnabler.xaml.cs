namespace SimCentral.Client.Shell.Debug
{
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using Infragistics.Windows.Ribbon;
    using SimCentral.Client.IUIServices.Ribbon;

    /// <summary>Interaction logic for ChromeProfilerEnabler.xaml</summary>
    [GroupExtension("DebugTag", int.MaxValue)]
    [ExcludeFromCodeCoverage]
    [SimCentralChromeTraceSettingDisabled]
    public partial class ChromeProfilerEnabler : RibbonGroup
    {
        /// <summary>Initializes a new instance of the <see cref="ChromeProfilerEnabler"/> class.</summary>
        /// <param name="viewModel">The viewModel</param>
        [ImportingConstructor]
        public ChromeProfilerEnabler(ChromeProfilerEnablerViewModel viewModel)
        {
            // The data context is set once the markup has loaded.
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
