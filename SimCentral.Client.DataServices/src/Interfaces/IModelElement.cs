namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The IModelElement interface
    /// </summary>
    public interface IModelElement : ISimObject
    {
        /// <summary>
        /// True while the element is being loaded from the server; changes made during a load are
        /// treated as coming from the server.
        /// </summary>
        bool IsLoading { get; set; }
    }
}
