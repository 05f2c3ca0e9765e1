namespace SimCentral.Client.SimEditor.View
{
	using Ixvoto.Utilities.DependencyContainer;
	using System;
	using System.ComponentModel.Composition.Hosting;
	using System.ComponentModel.Composition;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Controls;
	using SimCentral.Client.SimEditor.Interfaces;
	using SimCentral.Client.View;
	using Infragistics.Windows.Controls;
	using SimCentral.Client.DataServices.Interfaces;
	using Ixvoto.Utilities;
	using Ixvoto.Utilities.Utilities;
	using SimCentral.Client.IUIServices;
	using SimCentral.Client.Shared.Utilities;
	using System.Windows;
	using SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve;
	using SimCentral.Client.ViewModel.ThermoDiagrams;
	using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
	using SimCentral.Client.View.Helpers;

	/// <summary>
	/// Interaction logic for HeatCurveView.xaml
	/// </summary>
	[HelpReferenceMapping("HeatCurveView", "#635094", "Configure a Heat Curve")]
	public partial class HeatCurveView : UserControl
	{
		//Lazy instantiation is used to break circular reference
		private Lazy<IClientDataModel> clientDataModel;
		/// <summary>
		/// Resolved from the composition container; the view never reads it after construction.
		/// </summary>
		private CompositionContainer compositionContainer;
		private Lazy<IMonitoringService> monitoringService;
		private ThermoDiagramController heatCurveController;

		/// <summary>
		/// Services are resolved before the DataContextChanged handler is attached, so a missing
		/// container or export fails construction before any controller can be built.
		/// </summary>
		public HeatCurveView()
		{
			this.InitializeComponent();
			this.InitializeServices();
			NextGenHelpPageRouting.SetHelpPage(this, "HeatCurveView");
			this.DataContextChanged += this.HeatCurveDataContextChanged;
		}

		/// <summary>
		/// Initializes the services required by the view
		/// </summary>
		private void InitializeServices()
		{
			this.compositionContainer = DependencyContainer.ServiceProvider.Instance.GetService<CompositionContainer>();
			this.compositionContainer.ThrowIfNullArgument(nameof(this.compositionContainer));

			this.clientDataModel = this.compositionContainer.GetExport<IClientDataModel>();
			this.monitoringService = this.compositionContainer.GetExport<IMonitoringService>();

			// A null export makes the view unusable, so construction fails instead of leaving
			// half-initialised services.
			if (this.clientDataModel == null || this.monitoringService == null)
			{
				throw new System.InvalidOperationException();
			}
		}

		//This is a workaround to fix chart drawing sequence.
		//Force the heatCurveController to be created after the data context is no longer null,
		//and dispose it before the data context becomes null.
		private void HeatCurveDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Any non-null DataContext must implement IHeatCurveViewModel; the cast throws
			// otherwise.
			if (this.DataContext != null)
			{
				var heatCurveVM = (IHeatCurveViewModel)this.DataContext;
				IHeatCurve heatCurveDataModelItem = heatCurveVM.HeatCurve;

				// A second non-null context disposes the previous controller before replacing it.
				this.heatCurveController?.Dispose();
				this.heatCurveController = new HeatCurveController(this.tabControl, heatCurveDataModelItem);
			}
			else
			{
				// Assumes a controller exists; a null DataContext before any non-null one throws
				// here.
				this.heatCurveController.Dispose();
				this.heatCurveController = null;
			}
		}
	}
}
