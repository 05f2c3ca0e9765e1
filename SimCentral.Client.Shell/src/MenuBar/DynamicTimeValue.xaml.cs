namespace SimCentral.Client.Shell.MenuBar
{
    using Infragistics.Windows.Ribbon;

    /// <summary>
    /// RibbonTab dynamic time value.
    /// </summary>
    public partial class DynamicTimeValue : RibbonGroup
    {
        public DynamicTimeValue()
        {
            // The group holds only the time value editor that is defined in its markup.
            InitializeComponent();
        }
    }
}
