namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
	/// <summary>
	/// One of the collections of the simulation the canvas follows (models, connectors, shapes, diagrams, ...): it
	/// adds a view model to the canvas for each item added to its collection and removes it again. Exported for
	/// <see cref="ServerMonitoring"/>, which hands itself to each as context.
	/// </summary>
	public interface IMonitoringCollection
	{
		IMonitoringCollection With(IServerMonitoringContext context);

		/// <summary>Whether the collection adds connectors (they are registered after the nodes they join).</summary>
		bool IsMonitoringConnectors();

		void RegisterCollectionChangedEvents();

		void UnRegisterCollectionChangedEvents();
	}
}
