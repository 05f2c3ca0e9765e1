namespace SimCentral.Client.Shared.Interfaces
{
    /// <summary>
    /// The mini property inspector popup that opens over a model on the canvas.
    /// </summary>
    public interface IMiniPropertyInspectorService : IPopupInspectorService
    {
    }
}
