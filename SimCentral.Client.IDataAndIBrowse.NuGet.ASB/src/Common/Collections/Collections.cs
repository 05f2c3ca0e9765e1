using System.Collections.ObjectModel;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections
{
    /// <summary>
    /// A list of strings as the ASB contracts carry it (messages, item names).
    /// </summary>
    public class StringCollection : ObservableCollection<string>
    {
    }

    /// <summary>
    /// A list of 64-bit ids as the ASB contracts carry it (node ids).
    /// </summary>
    public class UInt64Collection : ObservableCollection<ulong>
    {
    }
}
