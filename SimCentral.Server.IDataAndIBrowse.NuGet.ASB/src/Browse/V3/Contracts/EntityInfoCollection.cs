using System.Collections.ObjectModel;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    #region Archestra
    /// <summary>
    /// Represents Archestra's collection of EntityInfos.
    /// </summary>
    public class EntityInfoCollection : ObservableCollection<EntityInfo> {
    }
    #endregion
}
