namespace SimCentral.Client.ViewModel.FluidEditor.Interfaces
{
    /// <summary>
    /// Names of the fluid type's method display items (the server's item names) and of the display
    /// item's value properties, as the fluid editor compares them.
    /// </summary>
    public static class FluidDisplayItemPropertyNames
    {
        public const string NumericValue = "NumericValue";
        public const string TextValue = "TextValue";
        public const string System = "System";
        public const string Henrys = "Henrys";
        public const string HenryCorrection = "HenryCorrection";
        public const string HenryActivityOnByDefault = "HenryActivityOnByDefault";
        public const string HenryActivityOffByDefault = "HenryActivityOffByDefault";
        public const string AzeoSearchOrder = "AzeoSearchOrder";
        public const string FillSearchOrder = "FillSearchOrder";
        public const string VaporPhaseMethod = "VaporPhaseMethod";
        public const string DortmundUnifacFill = "DortmundUnifacFill";
    }
}
