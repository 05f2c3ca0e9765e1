/*
 * Describes one library component held in a bank: its names, formula and other identifying values,
 * most paired with a Key counterpart, plus flags and an optional charge.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Fluids.Component
{
    public interface ILibraryComponentInfo
    {
        string Bank { get; }
        string FullName { get; }

        string FullNameKey { get; }

        string LibName { get; }
        string LibNameKey { get; }
        string Formula { get; }
        string FormulaKey { get; }
        string Casn { get; }
        string CasnKey { get; }
        double? Nbp { get; }

        /// <summary>
        /// Unlike the nullable Nbp, NbpKey is a plain double, so it always carries a value; MwKey
        /// relates to Mw the same way.
        /// </summary>
        double NbpKey { get; }
        double? Mw { get; }
        double MwKey { get; }

        bool Hsol { get; }
        bool Primary { get; }
        int? Charge { get; }
        bool Solid { get; }
    }
}
