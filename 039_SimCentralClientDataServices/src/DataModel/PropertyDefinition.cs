namespace SimCentral.Client.DataServices.DataModel
{
    using Interfaces;

    /// <summary>
    /// A property of a fluid type's property data.
    /// </summary>
    public class PropertyDefinition : IPropertyDefinition
    {
    }
}
