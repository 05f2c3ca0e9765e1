namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// What a blend and a blend assay share: whether the server found them valid, and why not.
    /// </summary>
    public interface IBlendBaseItem
    {
        bool Status { get; }

        string StatusTooltip { get; }
    }
}
