using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Xml.Serialization;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts
{
    /// <summary>
    /// Archestra collection of nodes.
    /// </summary>
    public class ArchestraNodeCollection : ObservableCollection<ArchestraNode>
    {
        #region Properties

        /// <summary>
        /// If there is any task operation associated to this collection.
        /// </summary>
        public Task<Task> LiaTaskPromise { get; set; }

        /// <summary>
        /// Task assigned by the collection's owner; it stays null until set, so callers must check
        /// before awaiting it.
        /// </summary>
        public Task SimulationReady { get; set; }

        #endregion
    }
}
