/*
 * Read-only summary of a library component; most fields pair with a Key member of their own.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>Representation of summary information about a component in the flowsheet library.</summary>
    public interface ILibraryComponentInfo
    {
        string Bank { get; }
        string BankKey { get; }
        string FullName { get; }
        string FullNameKey { get; }
        string LibName { get; }
        string LibNameKey { get; }
        string Formula { get; }
        string FormulaKey { get; }
        string Casn { get; }
        string CasnKey { get; }
        /// <summary>
        /// Nbp and Mw are nullable, but their Key members are plain doubles, so a key always
        /// carries a number.
        /// </summary>
        double? Nbp { get; }
        double NbpKey { get; }
        double? Mw { get; }
        double MwKey { get; }
        bool Hsol { get; }
        bool Solid { get; }
        bool Primary { get; }
        int? Charge { get; }
    }
}
