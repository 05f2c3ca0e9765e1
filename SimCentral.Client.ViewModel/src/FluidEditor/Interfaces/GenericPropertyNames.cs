namespace SimCentral.Client.ViewModel.FluidEditor.Interfaces
{
    /// <summary>
    /// Names of properties that several fluid editor models share (a collection's count, the method
    /// data section's methods and visibility).
    /// </summary>
    public static class GenericPropertyNames
    {
        public const string Count = "Count";
        public const string MethodDataSectionMethods = "MethodDataSectionMethods";
        public const string MethodDataVisibility = "MethodDataVisibility";
    }
}
