using System.Collections.ObjectModel;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// The ResultVariantCollection class
    /// </summary>
    public class ResultVariantCollection : ObservableCollection<ResultVariant>
    { }
}
