namespace SimCentral.Client.ViewModel.FluidEditor
{
    /// <summary>
    /// Kinds of refresh requested for the fluid editor grids
    /// </summary>
    public enum GridRefresh
    {
        /// <summary>
        /// None is 0, so a default or unset GridRefresh means no refresh kind is requested.
        /// </summary>
        None = 0,
        FluidComponentAdded = 1,
        FluidComponentRemoved = 2,
        FluidComponentRenamed = 3,
        FluidComponentOverridden = 4,
        FluidComponentOrderChanged = 5,
        FullRefresh = 6,
        HSoluteChanged = 7,
        HenryActivityChanged = 8,
        UseHenryLawChecked = 9,
        UseHenryPressureChecked = 10,
    }
}
