namespace SimCentral.Client.DataServices.DataModel
{
    using Interfaces;

    /// <summary>
    /// A property of a fluid type's property data, as the server's JSON describes it: the thermo
    /// property's code, its name shown to the user, its place in the list, and whether the user
    /// overrides its value.
    /// </summary>
    public class PropertyDefinition : IPropertyDefinition
    {
        public int Property { get; set; }

        public string DisplayName { get; set; }

        public int OrderId { get; set; }

        public bool IsOverridden { get; set; }
    }
}
