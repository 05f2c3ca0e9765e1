using System.ComponentModel.Composition;
using System.Windows.Input;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.View.MiniInspector
{
    /// <summary>
    /// The mini inspector's key-down events, passed on to the subscribers of PreviewKeyDown; the
    /// mini inspector and the object properties view import it.
    /// </summary>
    [Export(typeof(IMiniInspectorService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class MiniInspectorService : IMiniInspectorService
    {
        public event KeyEventHandler PreviewKeyDown;

        public void OnMiniInpsectorPreviewKeyDown(object sender, KeyEventArgs e)
        {
            PreviewKeyDown?.Invoke(sender, e);
        }
    }
}
