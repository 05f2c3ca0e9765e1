/*
 * Sets the IsTrimmed attached property on a TextBlock each time the mouse enters it, to whether
 * trimming is actually cutting off the text, where bindings can read it. The check compares the
 * width the block was given with the width its text wants when unconstrained. It is skipped for
 * blocks that wrap or have no trimming.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SimCentral.Client.Shared.Behaviors
{
    public class TextBlockBehavior : Behavior<TextBlock>
    {
        public static readonly DependencyProperty IsTrimmedProperty = DependencyProperty.RegisterAttached("IsTrimmed",
                                                typeof(bool?), typeof(TextBlockBehavior), new UIPropertyMetadata(null));

        public static void SetIsTrimmed(DependencyObject element, bool? value)
        {
            element.SetValue(IsTrimmedProperty, value);
        }

        public static bool GetIsTrimmed(DependencyObject element)
        {
            return (bool)element.GetValue(IsTrimmedProperty);
        }

        public bool IsTrimmed
        {
            get
            {
                return GetIsTrimmed(AssociatedObject);
            }
            private set
            {
                AssociatedObject.SetValue(IsTrimmedProperty, value);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseEnter += AssociatedObjectMouseEnter;
        }

        private void AssociatedObjectMouseEnter(object sender, MouseEventArgs e)
        {
            if (AssociatedObject.TextTrimming != TextTrimming.None)
            {
                var isTrimmed = IsTextTrimmed();
                IsTrimmed = isTrimmed;
                // Prevent bubbling of message to upper controls, if no tooltip is needed
                // => Attached events api has a bug, disabled tooltips still bubble
                e.Handled = !isTrimmed;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseEnter -= AssociatedObjectMouseEnter;
        }

        private bool IsTextTrimmed()
        {
            var actualWidth = AssociatedObject.ActualWidth;

            if (AssociatedObject.TextTrimming == TextTrimming.None)
            {
                return false;
            }

            if (AssociatedObject.TextWrapping != TextWrapping.NoWrap)
            {
                // Cannot easily inspect whether, or where, wrapping actually occurs.
                return false;
            }

            // Measuring with unbounded space makes DesiredSize report the full single-line width
            // of the text; ActualWidth, read above, still holds the width the block was given.
            AssociatedObject.Measure(new Size(double.MaxValue, double.MaxValue));

            var desiredWidth = AssociatedObject.DesiredSize.Width;

            // Example: a block given 120 whose text wants 180 gives 120 < 180, so it is trimmed;
            // if the text wants 100 it is not.
            return actualWidth < desiredWidth;
        }
    }
}
