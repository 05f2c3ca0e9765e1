using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// What a double tap on a canvas item does: the plug-in with the lowest <see cref="Order"/> that supports the
    /// item's object runs it.
    /// </summary>
    public interface IDoubleTapAction : ISimEditorPlugin
    {
        double Order { get; }

        bool Support(ISimObject simObject);

        void ExecuteAction(ISimObject simObject);
    }
}
