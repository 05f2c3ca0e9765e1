using System.Collections.ObjectModel;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// The NamedValueCollection class
    /// </summary>
    public class NamedValueCollection : ObservableCollection<NamedValue>
    { }
}
