using System.Collections.ObjectModel;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    #region Archestra
    /// <summary>
    /// Represents Archestra's collection of BrowseFilterElements.
    /// </summary>
    public class BrowseFilterElementCollection : ObservableCollection<BrowseFilterElement> {
    }
    #endregion
}
