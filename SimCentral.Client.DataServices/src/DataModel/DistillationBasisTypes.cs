namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Enumerates the basis types that the Distillation dialog knows about.
    /// </summary>
    public enum DistillationBasisTypes
    {
        /// <summary>
        /// These lower-case names are used exactly as written.
        /// </summary>
        volume,
        weight,
    }
}
