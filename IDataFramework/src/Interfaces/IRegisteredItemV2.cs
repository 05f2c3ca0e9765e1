
namespace IDataFramework.Interfaces
{
    /// <summary>
    /// A registered item: its name, the ids it is registered under and the data source handle that
    /// serves it. Implemented by RegisteredItemV2.
    /// </summary>
    public interface IRegisteredItemV2
    {
        string Name { get; }

        ulong DataSourceHandle { get; set; }

        bool IsSystemItem { get; set; }

        bool IsWritable { get; set; }

        IDataSourceV2 DataSource { get; set; }

        void AddItemId(ulong itemId);
    }
}
