// ReSharper disable once CheckNamespace
namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Whether one item or all items are exported.
    /// </summary>
    public enum ExportType
    {
        Single,
        All
    }
}
