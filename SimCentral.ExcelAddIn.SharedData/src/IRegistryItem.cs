namespace SimCentral.ExcelAddIn.SharedData
{
    /// <summary>
    /// An item the builders register, read and write on the IData server: its creator key (the
    /// worksheet function), the server item name the creator makes, its value and whether it is
    /// valid.
    /// </summary>
    public interface IRegistryItem
    {
        string ItemKey { get; set; }

        string ItemName { get; set; }

        object ItemValue { get; set; }

        bool IsValid { get; set; }
    }
}
