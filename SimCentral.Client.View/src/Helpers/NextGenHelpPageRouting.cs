using System.Windows;

namespace SimCentral.Client.View.Helpers
{
    /// <summary>
    /// The help page of a view: the key of its HelpReferenceMapping, attached to the view's element
    /// (and inherited by the elements inside it), so help asked for from within the view finds its
    /// topic.
    /// </summary>
    public static class NextGenHelpPageRouting
    {
        public static readonly DependencyProperty HelpPageProperty = DependencyProperty.RegisterAttached(
            "HelpPage", typeof(string), typeof(NextGenHelpPageRouting), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetHelpPage(DependencyObject element, string helpKey) => element.SetValue(HelpPageProperty, helpKey);

        public static string GetHelpPage(DependencyObject element) => (string)element.GetValue(HelpPageProperty);
    }
}
