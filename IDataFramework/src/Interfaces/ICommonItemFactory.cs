/*
 * Abstracts creation of a common item from its source, name and handle.
 */
namespace IDataFramework.Interfaces
{
    public interface ICommonItemFactory
    {
        IDataCommonItemV2 CreateCommonItem(ICommonItemSourceV2 source, string itemName, ulong dataSourceHandle);
    }
}
