/*
 * Shows the drag's data through the given template in the adorner layer at 0.7 opacity, and moves
 * it by an offset from the adorned element. The constructor adds it to the layer and Detach
 * removes it. Between those calls, each SetPosition stores the offset and asks the layer to
 * update, and the layer then calls GetDesiredTransform to add the offset after its own transform.
 */
namespace Ixvoto.Utilities.ViewModel.Helpers
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// The half-transparent picture of a dragged item (its data shown through the drag template),
    /// drawn over the adorned element and moved with the pointer.
    /// </summary>
    public class DraggedAdorner : Adorner
    {
        /// <summary>
        /// The adorner's only visual child. VisualChildrenCount and GetVisualChild both rely on it
        /// being the only one.
        /// </summary>
        private readonly ContentPresenter contentPresenter;
        private readonly AdornerLayer adornerLayer;
        private double left;
        private double top;

        public DraggedAdorner(object dragDropData, DataTemplate dragDropTemplate, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            this.adornerLayer = adornerLayer;
            this.contentPresenter = new ContentPresenter { Content = dragDropData, ContentTemplate = dragDropTemplate, Opacity = 0.7 };
            // Without this, WPF would not treat the presenter as the adorner's child, so it would
            // never be measured or drawn.
            this.AddVisualChild(this.contentPresenter);
            // Keeps the picture from being hit under the pointer, so hit tests reach the elements
            // beneath it.
            this.IsHitTestVisible = false;
            this.adornerLayer?.Add(this);
        }

        protected override int VisualChildrenCount => 1;

        /// <summary>Moves the picture to the offset from the adorned element.</summary>
        public void SetPosition(double left, double top)
        {
            this.left = left;
            this.top = top;
            // Makes the layer ask for the transform again; without it the picture would stay where
            // it was.
            this.adornerLayer?.Update(this.AdornedElement);
        }

        /// <summary>Takes the picture off the adorner layer.</summary>
        public void Detach() => this.adornerLayer?.Remove(this);

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // Applied after the layer's transform, so SetPosition(10, 20) draws the picture 10
            // right and 20 down from the adorned element.
            result.Children.Add(new TranslateTransform(this.left, this.top));
            return result;
        }

        protected override Visual GetVisualChild(int index) => this.contentPresenter;

        protected override Size MeasureOverride(Size constraint)
        {
            this.contentPresenter.Measure(constraint);
            return this.contentPresenter.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            this.contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
