using System.ComponentModel.Composition;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Table.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.Service.Monitoring;
using Syncfusion.UI.Xaml.Diagram;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Client.SimEditor.Table.EditorExtensions
{
    /// <summary>
    /// Monitor table to listen if it is added or deleted
    /// </summary>
    [Export(typeof(IMonitoringCollection))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MonitorTables : MonitoringCollection<ITable>
    {
        private readonly IClientDataAccess clientDataAccess;

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorTables"/> class.
        /// </summary>
        /// <param name="clientDataAccess">clientdataaccess used to save simobject to database</param>
        [ImportingConstructor]
        public MonitorTables(IClientDataAccess clientDataAccess)
        {
            // Fails at construction time so a missing data access is caught by composition rather
            // than on the first node created.
            clientDataAccess.ThrowIfNullArgument("clientDataAccess");

            this.clientDataAccess = clientDataAccess;
        }

        /// <summary>
        /// Wraps each table the flowsheet reports in its own view model so it can be shown as a
        /// diagram node.
        /// </summary>
        protected override INode CreateNode(ITable instance)
        {
            return new SimTableViewModel(instance, ServerMonitoringContext.Writer, ServerMonitoringContext.ResourceDictionary, clientDataAccess);
        }

        public override SimObjectCollection<ITable> GetRelatedCollection()
        {
            // The collection the base class watches for tables being added or removed.
            return ServerMonitoringContext.Flowsheet.GetTables();
        }
    }
}
