namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// A historian tag as the client shows it: its names, units, type, validity and last value.
    /// </summary>
    public interface ITag
    {
        string Name { get; set; }

        string FullName { get; set; }

        string PIPointName { get; set; }

        string PIPointUOM { get; set; }

        string UOM { get; set; }

        bool IsTagValid { get; set; }

        TagDataType TagDataType { get; set; }

        VQTTag VQT { get; }
    }
}
