namespace IDataFramework.Interfaces
{
    /// <summary>
    /// Creates registered items. Implemented by RegisteredItemFactoryV2.
    /// </summary>
    public interface IRegisteredItemFactoryV2
    {
        IRegisteredItemV2 CreateRegisteredItem(string name);
    }
}
