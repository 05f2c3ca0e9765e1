using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators
{
    /// <summary>
    /// Makes the server item name for one kind of worksheet function, tells whether a formula has
    /// what that item needs, and turns the value read back into the cell's value.
    /// </summary>
    public interface IRegistryItemsCreator<in T> where T : IRegistryItem
    {
        string Create(T formula);

        object GetActualValue(Variant itemValue);

        bool IsValidItem(T formula);
    }
}
