using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// FlowsheetSearchInSimulations plugin context for managing data for <see cref="SearchInSimulationsPluginViewModel"/>
    /// </summary>
    public static class FlowsheetSearchInSimulationsContextExtension
    {
        /// <summary>
        /// Get the SearchInSimulationsPluginContext.
        /// </summary>
        /// <param name="mainFlowsheet">The main Flowsheet.</param>
        /// <returns>A new SearchInSimulationsPluginContext</returns>
        public static SearchInSimulationsPluginContext GetFlowsheetSearchSimulationsContext(this IFlowsheet mainFlowsheet)
        {
            // The context is created the first time it is asked for and stored on the flowsheet;
            // later calls return the same instance, despite what the return doc says.
            var searchPluginContext = ((IDataExtension)mainFlowsheet).GetExtension<SearchInSimulationsPluginContext>();

            if (searchPluginContext == null)
            {
                searchPluginContext = new SearchInSimulationsPluginContext();
                ((IDataExtension)mainFlowsheet).AddExtension(searchPluginContext);
            }

            return searchPluginContext;
        }
    }
}
