namespace SimCentral.Client.Shell.MenuBar
{
    using System.Windows;
    using IUIServices.Ribbon;

    /// <summary>
    /// This extension enabled the 'Advanced' menu when the advanced mode is enabled.
    /// </summary>
    [TabExtension(990)]
    public partial class AdvancedRibbonTab
    {
        /// <summary>
        /// The value 990 in TabExtension orders this tab among the other ribbon tab extensions.
        /// </summary>
        public AdvancedRibbonTab()
        {
            InitializeComponent();
        }
    }
}
