namespace SimCentral.Client.DataServices.Helpers
{
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// The IData keys of a trend's data points.
    /// </summary>
    public static class RuntimeDataKeys
    {
        public const IDataKey HistoryData = IDataKey.HISTORYVALUE;

        public const IDataKey HistoryDataForCurrentTimespan = IDataKey.VALUETSREAD;
    }

    /// <summary>
    /// The IData keys of an object's attributes.
    /// </summary>
    public static class RuntimeAttributeKeys
    {
        public const IDataKey Value = IDataKey.Value;
    }
}
