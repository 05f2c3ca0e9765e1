namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Object containing a reference to an embedded model
    /// </summary>
    public interface IEmbeddedModel
    {
        /// <summary>
        /// The model this object embeds.
        /// </summary>
        IModel ReferencedModel { get; }
    }
}
