namespace SimCentral.Client.IUIServices.Ribbon
{
    /// <summary>
    /// The status a ribbon tab's header shows (the debug tab's severity).
    /// </summary>
    public static class TabHeaderStatus
    {
        public enum Status
        {
            OK,
        }
    }
}
