/*
 * Keeps a label text box in step with its SimLabelViewModel. TextChanged caches the last non-empty
 * text. Return (unless AcceptsReturn is set), Tab or Escape hands the text to the view model, sets
 * Label from the cache and clears the cache. When the box unloads, the cache is posted through
 * DoPostEdit and the handlers detach. TextBoxEditBehavior only writes the cache back when the text
 * actually changed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.ViewModel;

namespace SimCentral.Client.SimEditor.Behaviors
{
    internal class TextBoxEnterKeyUpdateBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Read from the data context once, at attach. The cast throws if the data context is not a
        /// SimLabelViewModel, and later data-context changes are not seen.
        /// </summary>
        public SimLabelViewModel ViewModel { get; set; }
        public string TextCache { get; set; }

        public bool AcceptsReturn
        {
            get => (bool)GetValue(AcceptsReturnProperty);
            set => SetValue(AcceptsReturnProperty, value);
        }

        public static readonly DependencyProperty AcceptsReturnProperty =
            DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(TextBoxEnterKeyUpdateBehavior));

        protected override void OnAttached()
        {
            if (AssociatedObject == null)
                return;

            base.OnAttached();
            BindingExpressionHelper.RegisterDependencyObject(AssociatedObject);
            ViewModel = (SimLabelViewModel)AssociatedObject.DataContext;
            AssociatedObject.TextChanged += AssociatedObjectOnTextChanged;
            AssociatedObject.PreviewKeyDown += AssociatedObjectPreviewKeyDown;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject == null)
                return;

            AssociatedObject.TextChanged -= AssociatedObjectOnTextChanged;
            AssociatedObject.PreviewKeyDown -= AssociatedObjectPreviewKeyDown;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
            base.OnDetaching();
        }

        /// <summary>
        /// For example, if the text is edited from "Feed" to "Feed2" and Return is pressed with
        /// AcceptsReturn false, RevertToViewModeOnNoEdit receives "Feed2", Label becomes "Feed2",
        /// and the cache is emptied.
        /// </summary>
        internal virtual void AssociatedObjectPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = (TextBox)sender;

            if ((!AcceptsReturn && e.Key == Key.Return) ||
                ((e.Key == Key.Tab || e.Key == Key.Escape)))
            {
                ViewModel.RevertToViewModeOnNoEdit(textBox.Text);
                ViewModel.Label = TextCache;
                TextCache = string.Empty;
            }
        }

        internal virtual void AssociatedObjectOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            var textBox = (TextBox)sender;
            // Empty text is not cached. Clearing the box therefore leaves the previous non-empty
            // text in the cache.
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                TextCache = textBox.Text;
            }
        }

        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.DoPostEdit(TextCache);
            TextCache = string.Empty;
            // The handlers are removed here, so an unloaded box stops updating the view model. The
            // later removal in OnDetaching then has no effect.
            AssociatedObject.TextChanged -= AssociatedObjectOnTextChanged;
            AssociatedObject.PreviewKeyDown -= AssociatedObjectPreviewKeyDown;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
        }
    }

    internal class TextBoxEditBehavior : TextBoxEnterKeyUpdateBehavior
    {
        /// <summary>
        /// Set by any text change or the Delete key, and reset whenever Return, Tab or Escape
        /// commits.
        /// </summary>
        private bool isTextChanged;

        internal override void AssociatedObjectPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = (TextBox)sender;

            if (e.Key == Key.Delete)
            {
                isTextChanged = true;
            }

            if ((!AcceptsReturn && e.Key == Key.Return) ||
                ((e.Key == Key.Tab || e.Key == Key.Escape)))
            {
                // Without a change, the current Label is passed back and left as it is. This keeps
                // an empty cache from overwriting it.
                if (isTextChanged)
                {
                    ViewModel.RevertToViewModeOnNoEdit(textBox.Text);
                    ViewModel.Label = TextCache;
                }
                else
                {
                    ViewModel.RevertToViewModeOnNoEdit(ViewModel.Label);
                }

                TextCache = string.Empty;
                isTextChanged = false;
            }
        }

        internal override void AssociatedObjectOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            var textBox = (TextBox)sender;
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                TextCache = textBox.Text;
            }
            // Set even when the new text is empty, although the empty text itself is not cached.
            isTextChanged = true;
        }
    }
}
