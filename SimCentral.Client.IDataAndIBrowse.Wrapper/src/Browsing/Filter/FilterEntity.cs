namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// Base class of the filter expressions.
    /// </summary>
    public abstract class FilterEntity
    {
    }
}
