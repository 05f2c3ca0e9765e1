namespace SimCentral.Server.LibraryManagement.Engineering.Fluids.Component
{
    using System;

    /// <summary>
    /// One component of a component databank (a .cmp file line: library name, phases, name,
    /// formula and CAS number, and the optional pure-component data), or one of its other library
    /// names, which the following lines give.
    /// </summary>
    public class LibraryComponentInfo : ILibraryComponentInfo
    {
        public LibraryComponentInfo(int index, string bank, string libName, string fullName, string formula, string casn,
            double? betaPhasePerturbationRadius, double? criticalVolumeCorrection, bool isHypothetical, int? saltId, bool isSolid)
        {
            Index = index;
            Bank = bank;
            LibName = libName;
            FullName = fullName;
            Formula = formula;
            Casn = casn;
            BetaPhasePerturbationRadius = betaPhasePerturbationRadius;
            CriticalVolumeCorrection = criticalVolumeCorrection;
            Hsol = isHypothetical;
            Charge = saltId;
            Solid = isSolid;
            Primary = true;
        }

        /// <summary>
        /// Another library name of a component: the component's data under that name.
        /// </summary>
        public LibraryComponentInfo(ILibraryComponentInfo component, string libName)
        {
            Bank = component.Bank;
            LibName = libName;
            FullName = component.FullName;
            Formula = component.Formula;
            Casn = component.Casn;
            Nbp = component.Nbp;
            Mw = component.Mw;
            Hsol = component.Hsol;
            Charge = component.Charge;
            Solid = component.Solid;
            Primary = false;
        }

        public int Index { get; }

        public string Bank { get; }

        public string FullName { get; }

        public string FullNameKey => FullName?.ToUpperInvariant() ?? string.Empty;

        public string LibName { get; }

        public string LibNameKey => LibName?.ToUpperInvariant() ?? string.Empty;

        public string Formula { get; }

        public string FormulaKey => Formula?.ToUpperInvariant() ?? string.Empty;

        public string Casn { get; }

        public string CasnKey => Casn?.ToUpperInvariant() ?? string.Empty;

        public double? Nbp { get; }

        public double NbpKey => Nbp ?? double.MaxValue;

        public double? Mw { get; }

        public double MwKey => Mw ?? double.MaxValue;

        public bool Hsol { get; }

        public bool Primary { get; }

        public int? Charge { get; }

        public bool Solid { get; }

        public double? BetaPhasePerturbationRadius { get; }

        public double? CriticalVolumeCorrection { get; }
    }
}
