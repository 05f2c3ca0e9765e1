namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// The basis of an assay's light-ends composition.
    /// </summary>
    public enum LightEndsBasisTypes
    {
        volume,
        Volume = volume,
        MoleFraction = volume,
        weight,
        Weight = weight,
        MoleViaMW = weight,
    }
}
