namespace SimCentral.Client.View.Keyword
{
    using System;
    using Infragistics.Documents.RichText;
    using Infragistics.Windows.Editors;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.ViewModel;
    using SimCentral.Client.ViewModel.KeywordView;

    /// <summary>
    ///   Interaction logic for KeywordView.xaml.
    /// </summary>
    [SimCentralFeature("KeywordView")]
    public partial class KeywordView : System.Windows.Controls.UserControl, IKeywordView
    {
        /// <summary>
        ///   Initializes a new instance of the KeywordView class.
        /// </summary>
        public KeywordView()
        {
            DiagnosticUtilities.LogConstruction(this.GetType());
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation lets callers holding only IKeywordView set the WPF DataContext
        /// of this control.
        /// </summary>
        object IKeywordView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        private void OnInitialized(object sender, EventArgs e)
        {
            // Raised from the XAML Initialized event, after InitializeComponent has built the
            // element tree, so the pane manager receives a fully created view.
            PaneManagerViewModelSingleton.Instance.KeywordInitialized(sender, e);
        }
    }

    /// <summary>
    /// Interaction logic for SimulationKeywordView.xaml
    /// </summary>
    public partial class SimulationKeywordView : System.Windows.Controls.UserControl
    {
        /// <summary>
        ///   Initializes a new instance of the SimulationKeywordView class.
        /// </summary>
        public SimulationKeywordView()
        {
            DiagnosticUtilities.LogConstruction(this.GetType());
            InitializeComponent();
        }
    }
}
