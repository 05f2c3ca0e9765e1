using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// One component of a databank, as the server's databank detail record lists it; the keys sort
    /// and search (names upper-cased, a missing number last).
    /// </summary>
    public class LibraryComponentInfo : ILibraryComponentInfo
    {
        public string Bank { get; set; }
        public string BankKey => Bank?.ToUpperInvariant() ?? string.Empty;
        public string FullName { get; set; }
        public string FullNameKey => FullName?.ToUpperInvariant() ?? string.Empty;
        public string LibName { get; set; }
        public string LibNameKey => LibName?.ToUpperInvariant() ?? string.Empty;
        public string Formula { get; set; }
        public string FormulaKey => Formula?.ToUpperInvariant() ?? string.Empty;
        public string Casn { get; set; }
        public string CasnKey => Casn?.ToUpperInvariant() ?? string.Empty;
        public double? Nbp { get; set; }
        public double NbpKey => Nbp ?? double.MaxValue;
        public double? Mw { get; set; }
        public double MwKey => Mw ?? double.MaxValue;
        public bool Hsol { get; set; }
        public bool Solid { get; set; }
        public bool Primary { get; set; }
        public int? Charge { get; set; }
    }
}
