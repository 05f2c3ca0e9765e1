using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shell.Resources;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.Roles;
using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities;

namespace SimCentral.Client.Shell.Roles.View
{
    /// <summary>
    /// Interaction logic for RolesView.xaml
    /// </summary>
    [ExportSimplePane("RolesView", "RolesHeader", typeof(StringResources), InitialPaneLocation.DockableFloating, false,
        NotPartOfLayout = true, X = 254, Y = 178, DefaultHeight = 250, DefaultWidth = 450)]
    public partial class RolesView : UserControl, IRolesView
    {
        /// <summary>
        /// Constructor.
        /// Add styles to this user control.
        /// </summary>
        public RolesView()
        {
            DiagnosticUtilities.LogConstruction(this.GetType());
            // Reads and applies the user's theme if this is the first request for the style
            // dictionary. Later calls return the same cached instance.
            IResourceManager resourceManager = DependencyContainer.ServiceProvider.GetService<IResourceManager>(DependencyContainer.ServiceProvider.Instance);
            // Merged before InitializeComponent so that StaticResource lookups in the XAML can
            // find the styles.
            this.Resources.MergedDictionaries.Add(ResourceDictionaryManager.GetStyleDictionary(resourceManager));

            this.InitializeComponent();
        }

        /// <summary>
        /// Initialize Dataontext to instance of roleviewmodel from the service provider.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">An <see cref="EventArgs"/> describing the event arguments. Ignored.</param>
        private void RolesInitialized(object sender, EventArgs e)
        {
            // Initialized fires as XAML loading ends, so the grid already exists when the view
            // model arrives. Setting DataContext later through IRolesView replaces this one.
            this.DataContext = DependencyContainer.ServiceProvider.GetService<RoleViewModel>(DependencyContainer.ServiceProvider.Instance);
        }

        /// <summary>
        /// Gets or sets the DataContext for the view.
        /// </summary>
        object IRolesView.DataContext
        {
            get { return base.DataContext; }
            // Forwards to the element's own DataContext, so the interface and the bindings always
            // see the same object.
            set { base.DataContext = value; }
        }
    }

}
