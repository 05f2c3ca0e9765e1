namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Enumerates the possible gravity types for the Distillation dialog.
    /// </summary>
    public enum DistillationGravityOptions
    {
        /// <summary>
        /// Selects which gravity measure the dialog uses.
        /// </summary>
        Gravity,
        WatsonK,
    }
}
