using System.Collections.ObjectModel;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data
{
    /// <summary>
    /// Represents the ValueCollection class
    /// </summary>
    public class ValueCollection : ObservableCollection<Value>
    { }
}
