namespace SimCentral.Client.ViewModel.Services
{
    /// <summary>
    /// The server's names of the parameter types whose value names a library type.
    /// </summary>
    public static class DataConstants
    {
        public const string ModelTypeDescription = "Model Type";

        public const string FluidTypeDescription = "Fluid Type";
    }
}
