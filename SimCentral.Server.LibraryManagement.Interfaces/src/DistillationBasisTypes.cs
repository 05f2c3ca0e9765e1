namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>Distillation Basis data types used as parameters.</summary>
    public enum DistillationBasisTypes
    {
        /// <summary>Volume data type.</summary>
        volume,
        /// <summary>Weight data type.</summary>
        weight,
        // The names the library code uses for the same two bases.
        Volume = volume,
        Weight = weight,
        Liquid = weight,
    };
}
