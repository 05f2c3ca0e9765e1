namespace SimCentral.Client.ViewModel.FluidEditor.Interfaces
{
    /// <summary>
    /// Names of an enumerated display item's properties whose changes the fluid editor follows.
    /// </summary>
    public static class EnumerateNotificationProperties
    {
        public const string ComboOptions = "ComboOptions";
    }
}
