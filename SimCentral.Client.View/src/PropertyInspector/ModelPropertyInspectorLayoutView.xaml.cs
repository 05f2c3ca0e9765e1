/*
 * WPF split pane that hosts the property inspector. It builds its XAML content, registers itself
 * with the shared pane manager under the name "PropertyInspector", and exposes three things
 * through the pane-layout and inspector interfaces: its inner content pane, itself as the split
 * pane, and the visibility of the model view.
 */
using System.Windows;

using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;

using Infragistics.Windows.DockManager;

using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.View.PropertyInspector
{
    /// <summary>
    /// Interaction logic for ModelPropertyInspectorLayoutView.xaml
    /// </summary>
    public sealed partial class ModelPropertyInspectorLayoutView : SplitPane, IPropertyInspectorView
    {
        #region Constructor

        /// <summary>
        /// Constructor for ModelPropertyInspectorLayoutView
        /// </summary>
        public ModelPropertyInspectorLayoutView()
        {
            DiagnosticUtilities.LogConstruction(this.GetType());

            // Initialize the Xaml
            InitializeComponent();

            // Register as a floating pane
            var sharedPaneManagerServices = ServiceProvider.Instance.GetService<ISharedPaneManagerServices>();
            // Registration comes after InitializeComponent, so the named child elements
            // (PropertyInspector, ModelView) already exist when the pane manager receives this
            // instance.
            sharedPaneManagerServices.InitializeFloatingPane("PropertyInspector", this);
        }

        #endregion

        #region Public Properties

        public ModelPropertyInspectorView ModelPropertyInspectorView
        {
            get { return this.ModelView; }
        }

        ContentPane IPaneLayoutView.ContentPaneView
        {
            get { return this.PropertyInspector; }
        }

        SplitPane IPaneLayoutView.SplitPaneView
        {
            get { return this; }
        }

        Visibility IPropertyInspectorView.ModelViewVisibility
        {
            get { return this.ModelView.Visibility; }
            // The setter writes straight through to the embedded ModelView control; no separate
            // copy of the visibility is stored here.
            set { this.ModelView.Visibility = value; }
        }
        #endregion
    }
}
