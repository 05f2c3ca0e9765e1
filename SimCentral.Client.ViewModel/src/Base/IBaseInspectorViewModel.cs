namespace SimCentral.Client.ViewModel.Base
{
    using DataServices.Interfaces;

    /// <summary>
    /// the base for all the properties inspectors
    /// </summary>
    public interface IBaseInspectorViewModel
    {
        /// <summary>
        /// Gets the selected model
        /// </summary>
        IModel Model { get; }
    }
}
