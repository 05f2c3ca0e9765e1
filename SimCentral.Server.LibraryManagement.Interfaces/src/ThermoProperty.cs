using System.Xml.Serialization;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Simple DTO to create list of thermo properties with their status. It is created by Thermo when getting all 
    /// available properties for Stream/Overridden. 
    /// </summary>
    public class ThermoProperty
    {
        /// <summary>
        /// Initialize Thermo property name
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="orderId"></param>
        public ThermoProperty(string displayName, int orderId)
        {
            // The display name is fixed at construction; only IsOverridden can change afterwards,
            // so a rename means building a new instance.
            DisplayName = displayName;
            OrderId = orderId;
        }
        /// <summary>
        /// Default Thermo property name
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Gets or sets thermo overridden 
        /// </summary>
        public bool IsOverridden { get; set; }

        /// <summary>
        /// Set only through the constructor, so callers that sort properties by this value get a
        /// stable order for the life of the object.
        /// </summary>
        public int OrderId { get; } // Holds order of a thermo property, stream for instance.
    }
}
