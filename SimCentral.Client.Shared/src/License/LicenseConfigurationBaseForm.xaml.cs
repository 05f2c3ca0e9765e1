/*
 * Exports a WPF user control through MEF that builds its markup content when constructed and hands
 * out its root grid.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.License
{
   [Export]
   public partial class LicenseConfigurationBaseForm : UserControl
    {
        public LicenseConfigurationBaseForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the existing grid itself, so callers' changes show in this control.
        /// </summary>
        public System.Windows.Controls.Grid GetLayout()
        {
            return LayoutRoot;
        }

    }
}
