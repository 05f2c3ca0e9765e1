namespace Ixvoto.Utilities.ViewModel.Helpers
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// The line that marks where a dropped item goes: before or after the adorned item (above or
    /// below it in a vertical list, left or right of it otherwise).
    /// </summary>
    public class InsertionAdorner : Adorner
    {
        private readonly bool isSeparatorHorizontal;
        private readonly AdornerLayer adornerLayer;
        private readonly Pen pen;

        public InsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer, Brush brush)
            : base(adornedElement)
        {
            this.isSeparatorHorizontal = isSeparatorHorizontal;
            this.IsInFirstHalf = isInFirstHalf;
            this.adornerLayer = adornerLayer;
            this.pen = new Pen(brush, 2);
            this.pen.Freeze();
            this.IsHitTestVisible = false;
            this.adornerLayer?.Add(this);
        }

        /// <summary>Whether the item goes before the adorned item.</summary>
        public bool IsInFirstHalf { get; set; }

        /// <summary>Takes the marker off the adorner layer.</summary>
        public void Detach() => this.adornerLayer?.Remove(this);

        protected override void OnRender(DrawingContext drawingContext)
        {
            var size = this.AdornedElement.RenderSize;
            Point start, end;
            if (this.isSeparatorHorizontal)
            {
                double y = this.IsInFirstHalf ? 0 : size.Height;
                start = new Point(0, y);
                end = new Point(size.Width, y);
            }
            else
            {
                double x = this.IsInFirstHalf ? 0 : size.Width;
                start = new Point(x, 0);
                end = new Point(x, size.Height);
            }

            drawingContext.DrawLine(this.pen, start, end);
        }
    }
}
