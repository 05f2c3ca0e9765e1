using System.Windows;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A label on the canvas that the user can drag away from its node; the drag-drop manager has
    /// it keep its new place once the drag completes.
    /// </summary>
    internal abstract class SimCustomizableLabelViewModel : BaseBadgeAnnotationViewModel
    {
        protected SimCustomizableLabelViewModel(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
            : base(horizontalAlignment, verticalAlignment)
        {
        }

        public abstract void UpdateLabelPositionOnDragDrop();
    }
}
