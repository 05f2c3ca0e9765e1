namespace SimCentral.Client.ViewModel.FluidEditor.Interfaces
{
    /// <summary>
    /// Names of the fluid type's properties, as the fluid editor's view models name them in
    /// DependsOn and in the changes they send to the server.
    /// </summary>
    public static class FluidTypePropertyNames
    {
        public const string ComponentVisibility = "ComponentVisibility";
        public const string CorrelationNumber = "CorrelationNumber";
        public const string FluidClass = "FluidClass";
        public const string FluidTypeBipDataJson = "FluidTypeBipDataJson";
        public const string FluidTypeMethodDataJson = "FluidTypeMethodDataJson";
        public const string MethodData = "MethodData";
        public const string MethodDataSectionMethods = "MethodDataSectionMethods";
        public const string OverriddenData = "OverriddenData";
        public const string Reorder = "Reorder";
    }
}
