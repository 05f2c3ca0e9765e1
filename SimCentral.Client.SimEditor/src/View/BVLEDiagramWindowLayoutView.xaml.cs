/*
 * Hosts the binary phase diagram in a split pane that registers itself as a floating pane under
 * "BVLEDiagram". It exposes its XAML pane and itself through the thermo diagram layout interface.
 */
namespace SimCentral.Client.SimEditor.View
{
	using Ixvoto.Utilities.DependencyContainer;
	using System.ComponentModel.Composition;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using SimCentral.Client.SimEditor.Interfaces;
	using Infragistics.Windows.DockManager;
	using Ixvoto.Utilities;
	using SimCentral.Client.IUIServices;
	using SimCentral.Client.IUIServices.UILayout;

	/// <summary>
	/// Interaction logic for BVLEDiagramWindowLayoutView.xaml
	/// </summary>
	public partial class BVLEDiagramWindowLayoutView : SplitPane, IThermoDiagramWindowLayoutView, IPaneLayoutView
	{
		///<Summary>
		///Constructor
		///</Summary>
		public BVLEDiagramWindowLayoutView()
		{
			this.InitializeComponent();
			// Runs after InitializeComponent, so BVLEDiagramPane already exists when the pane
			// manager receives this instance.
			DependencyContainer.ServiceProvider.Instance.GetService<ISharedPaneManagerServices>().InitializeFloatingPane("BVLEDiagram", this);

		}

		#region IThermoDiagramWindowLayoutView members
		public ContentPane ContentPaneView
		{
			get
			{
				return this.BVLEDiagramPane;
			}
		}

		public SplitPane SplitPaneView
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// A plain auto-property: setting it raises no change notification and does not change this
		/// pane's own Visibility.
		/// </summary>
		public Visibility ThermoDiagramViewVisibility { get; set; }
		#endregion
	}
}
