namespace SimCentral.Client.Shared.Interfaces
{
    /// <summary>
    /// A popup shown over an element while the mouse rests on it: the element's behaviour reports
    /// the mouse entering (UpdateTarget), moving (ValidatePopup) and leaving (ResetTarget), and a
    /// press closes it.
    /// </summary>
    public interface IPopupInspectorService
    {
        void UpdateTarget(object sender);

        void ResetTarget();

        void ValidatePopup();

        void ClosePopup();

        void ClosePopup(object sender);
    }
}
