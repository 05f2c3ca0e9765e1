namespace SimCentral.Client.SimEditor.View
{
	using Ixvoto.Utilities;
	using Ixvoto.Utilities.DependencyContainer;
	using SimCentral.Client.ViewModel.ThermoDiagrams;
	using SimCentral.Client.IUIServices;
	using SimCentral.Client.IUIServices.UILayout;

	/// <summary>
	/// Floating pane layout hosting the heat curve view.
	/// </summary>
	public class HeatCurveWindowLayoutView : ThermoDiagramWindowLayoutView
	{
		///<Summary>
		///Constructor
		///</Summary>
		public HeatCurveWindowLayoutView()
		{
			// Registers the pane under the key "HeatCurve" before the view is added, so the base
			// pane is set up first.
			DependencyContainer.ServiceProvider.Instance.GetService<ISharedPaneManagerServices>().InitializeFloatingPane("HeatCurve", this);
			// The content is created here, so every layout instance owns its own HeatCurveView.
			this.ContentPaneView.Content = new HeatCurveView();
		}
	}
}
