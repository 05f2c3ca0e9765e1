namespace SimCentral.Server.LibraryManagement.Shared.Uom
{
    /// <summary>
    /// The kinds of unit slate: the standard slates that ship with the server (English, Metric,
    /// SI), which cannot be deleted, and the user's custom slates.
    /// </summary>
    public enum UomSlateType
    {
        Standard,
        Custom,
    }
}
