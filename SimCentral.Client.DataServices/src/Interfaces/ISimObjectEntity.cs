namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Threading.Tasks;

    /// <summary>
    /// The ISimObjectEntity interface.
    /// </summary>
    public interface ISimObjectEntity : ISimObject
    {
        /// <summary>
        /// Asynchronously updates a property of the entity on the server.
        /// </summary>
        /// <param name="propertyNameField">The property name.</param>
        /// <param name="propertyValueField">The property value.</param>
        /// <param name="clientId">The client id, or null.</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the update.]]></returns>
        Task<bool> Update(string propertyNameField, object propertyValueField = null, string clientId = null);

        /// <summary>
        /// Asynchronously copies the entity.
        /// </summary>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the copy.]]></returns>
        Task<bool> Copy();
    }
}
