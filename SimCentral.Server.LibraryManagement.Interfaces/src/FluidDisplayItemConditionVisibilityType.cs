namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary> Defines different visibility types of Control Items</summary>
    public enum FluidDisplayItemConditionVisibilityType
    {
        /// <summary>Show the Item with condition checks.</summary>
        Enable,

        /// <summary>Show the Item disabled.</summary>
        Disable,

        /// <summary>Do not show the Item.</summary>
        Hide,
        Default,
        None,
        Normal,
        Visible,
        Enabled = Enable
    }
}
