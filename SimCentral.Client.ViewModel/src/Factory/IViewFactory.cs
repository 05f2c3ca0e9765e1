namespace SimCentral.Client.ViewModel.Factory
{
    using DataServices.Interfaces;
    using IUIServices;

    /// <summary>
    /// Defines the functionality of ViewFactory
    /// </summary>
    public interface IViewFactory
    {
        /// <summary>
        /// This takes the model as an ISimObject, not an IModel.
        /// </summary>
        IModelEditorLayoutView CreateModelEditorView(string defaultSplitPanePrefix, string defaultPanePrefix, ISimObject model);
    }
}
