namespace SimCentral.Client.ViewModel.FluidEditor.Interfaces
{
    /// <summary>
    /// Names of the fluid component's properties whose changes the fluid editor follows.
    /// </summary>
    public static class FluidComponentPropertyNames
    {
        public const string Name = "Name";
        public const string PetroSG = "PetroSG";
        public const string PetroMW = "PetroMW";
        public const string PetroNBP = "PetroNBP";
        public const string HenrysSolute = "HenrysSolute";
        public const string HenrysActivity = "HenrysActivity";
        public const string Solid = "Solid";
    }
}
