using System.Collections.ObjectModel;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Collections
{
    /// <summary>
    /// A model class that stores a collection of SortedAttributeDescription
    /// </summary>
    public class SortOrderCollection: Collection<SortedAttributeDescription>
    {
    }
}
