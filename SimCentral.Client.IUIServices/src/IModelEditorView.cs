using System.Windows;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Marker interface for Model Editor User Control
    /// </summary>
    public interface IModelEditorView
    {
        /// <summary>
        /// sets or gets the visibility property for view which is exposed as the modeleditor control has been disabled and the
        /// section below it is visible if peoperty inspector has no model view.
        /// </summary>
        Visibility Visibility { get; set; }

        /// <summary>
        /// Allows the editor to be disabled while its visibility is controlled separately.
        /// </summary>
        bool IsEnabled { set; }

        /// <summary>
        /// Binding context of the model editor.
        /// </summary>
        object DataContext { get; set; }
    }
}
