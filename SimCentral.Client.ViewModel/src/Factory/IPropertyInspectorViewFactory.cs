namespace SimCentral.Client.ViewModel.Factory
{
    using IUIServices;

    /// <summary>
    /// Defines the functionality of ViewFactory
    /// </summary>
    public interface IPropertyInspectorViewFactory
    {
        /// <summary>
        /// All three arguments are strings. primaryKey is passed separately from the two prefixes.
        /// </summary>
        IPropertyInspectorView CreateView(string defaultSplitPanePrefix, string defaultPanePrefix, string primaryKey);
    }
}
