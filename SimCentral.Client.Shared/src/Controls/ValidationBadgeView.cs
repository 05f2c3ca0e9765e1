/*
 * Defines a user control holding two string dependency properties, a value and a message, which
 * callers or bindings can set. The value defaults to an empty string and the message to a
 * required-field text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Controls
{
    /// <summary>
    /// Interaction logic for ValidationBadgeView.xaml
    /// </summary>
    public partial class ValidationBadgeView : UserControl
    {
        /// <summary>
        /// Registered with an empty-string default, so the getter's cast returns "" rather than
        /// null until a value is set.
        /// </summary>
        public static readonly DependencyProperty ValidationValueProperty = DependencyProperty.Register(nameof(ValidationValue), typeof(string), typeof(ValidationBadgeView), new PropertyMetadata(string.Empty));

        public string ValidationValue
        {
            get => (string) GetValue(ValidationValueProperty);
            set => SetValue(ValidationValueProperty, value);
        }

        /// <summary>
        /// This default message applies whenever no caller sets one.
        /// </summary>
        public static readonly DependencyProperty ValidationMessageProperty = DependencyProperty.Register(nameof(ValidationMessage), typeof(string), typeof(ValidationBadgeView), new PropertyMetadata("Field is required."));

        public string ValidationMessage
        {
            get => (string) GetValue(ValidationMessageProperty);
            set => SetValue(ValidationMessageProperty, value);
        }

        public ValidationBadgeView()
        {
            InitializeComponent();
        }
    }
}
