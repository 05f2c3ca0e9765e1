namespace SimCentral.Client.ViewModel.PropertyInspector
{
    /// <summary>
    /// The shape of the model tree an inspector shows (which related models <see cref="ObjectQueryMapper"/>
    /// visits). Default is 0, so an unset structure reads as Default.
    /// </summary>
    public enum Structure
    {
        Default,
        Reduced,
        ChangedSpecs,
        CutSet,
        ModelWithVariables,
        ModelAndSimWithVariables
    }
}
