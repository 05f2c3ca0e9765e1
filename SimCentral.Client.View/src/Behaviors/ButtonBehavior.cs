/*
 * Moves keyboard focus to the control held in FocusElement whenever the attached button is clicked
 * or receives a Return key press, and removes both handlers again when the behavior is detached.
 */
namespace SimCentral.Client.View.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Microsoft.Xaml.Behaviors;

    /// <summary>
    /// Behavior to focus the <see cref="Control"/> specified with <see cref="FocusElement"/> when the <see cref="ButtonBase"/> is clicked
    /// </summary>
    public class ButtonBehavior : Behavior<ButtonBase>
    {
        protected override void OnAttached()
        {
            base.AssociatedObject.Click += this.AssociatedButtonClick;
            base.AssociatedObject.KeyDown += this.AssociatedObject_KeyDown;
        }

        /// <summary>
        /// Return is handled here in addition to Click; any other key leaves focus where it is.
        /// </summary>
        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Keyboard.Focus(this.FocusElement);
            }
        }

        /// <summary>
        /// Unsubscribes exactly the two handlers added in OnAttached, so the two lists must be kept
        /// in step when events are added.
        /// </summary>
        protected override void OnDetaching()
        {
            base.AssociatedObject.Click -= this.AssociatedButtonClick;
            base.AssociatedObject.KeyDown -= this.AssociatedObject_KeyDown;
        }

        private void AssociatedButtonClick(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(this.FocusElement);
        }

        public Control FocusElement
        {
            get
            {
                return (Control)this.GetValue(FocusElementProperty);
            }
            set
            {
                this.SetValue(FocusElementProperty, value);
            }
        }

        /// <summary>
        /// Registered as a dependency property so FocusElement can be set or bound in XAML; its
        /// default value is null.
        /// </summary>
        public static readonly DependencyProperty FocusElementProperty =
                                    DependencyProperty.Register("FocusElement",
                                                                typeof(Control),
                                                                typeof(ButtonBehavior),
                                                                new UIPropertyMetadata());
    }
}
