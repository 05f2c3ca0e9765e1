namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The IPropertyDefinition interface defined the meta data for properties shown in the parameter grid.
    /// </summary>
    public interface IPropertyDefinition
    {
        /// <summary>
        /// Gets the Property.
        /// </summary>
        int Property { get; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the order id.
        /// </summary>
        int OrderId { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this is overridden.
        /// </summary>
        /// <remarks>Does not apply to all property definitions.</remarks>
        bool IsOverridden { get; set; }
    }
}
