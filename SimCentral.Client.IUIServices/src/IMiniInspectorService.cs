using System.Windows.Input;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Exposes a preview key-down handler and a PreviewKeyDown event of the same delegate shape.
    /// </summary>
    public interface IMiniInspectorService
    {
        void OnMiniInpsectorPreviewKeyDown(object sender, KeyEventArgs e);

        event KeyEventHandler PreviewKeyDown;
    }
}
