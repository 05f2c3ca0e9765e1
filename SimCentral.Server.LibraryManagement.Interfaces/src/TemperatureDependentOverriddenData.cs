/*
 * Records the user overrides of one temperature correlation for one component and equation number.
 * Each overridable value has a companion status flag. An entry counts as ready only when it is the
 * latest for its property and component and at least one flag is set. SetOverriddenData writes the
 * values and SetOverriddenStatus writes the flags independently, so a value set without its flag
 * does not make the entry ready.
 */
using System.Collections.Generic;
using System.Linq;
using SimCentral.Thermo.External.Interfaces;
using static Thermo.ThermoMethodConstants;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public class TemperatureDependentOverriddenData : ThermoDependentOverriddenData
    {
        public const string Index = "Index";
        public IDictionary<int, double> Coeffs { get; } = new Dictionary<int, double>();
        /// <summary>
        /// Ten slots, indexed like the Coeffs keys that SetOverriddenData writes.
        /// </summary>
        public bool[] CoeffStatus = new bool[10];

        public TemperatureDependentOverriddenData(CorrProperty property, int? eqNum, string compName)
            : base(compName)
        {
            Property = property;
            Equation = eqNum;
        }

        public CorrProperty Property { get; }

        /// <summary>
        /// Settable after construction. The collection's lookups match on this value, so changing
        /// it changes which key finds this entry.
        /// </summary>
        public int? Equation { get; set; }

        public bool EqStatus { get; set; }

        public TempUnit? TempUnit { get; set; }

        public bool TUStatus { get; set; }

        public PropUnit? PropUnit { get; set; }

        public bool PUStatus { get; set; }

        public LogForm? Log { get; set; }

        public bool LogStatus { get; set; }

        public PropBasis? Basis { get; set; }

        public bool PBStatus { get; set; }

        public double? TC { get; set; }

        public bool TcStatus { get; set; }

        public double? TMin { get; set; }

        public bool TminStatus { get; set; }

        public double? TMax { get; set; }

        public bool TmaxStatus { get; set; }

        /// <summary>
        /// For example, IsLatest true with only TcStatus set makes the entry ready, while the same
        /// flags with IsLatest false do not.
        /// </summary>
        public override bool IsReady => IsLatest && IsOverriden();

        public bool IsLatest { get; set; }

        public void SetOverriddenStatus(bool eqnStatus, bool tempStatus, bool propStatus, bool logStatus, bool basisStatus, bool tcStatus, bool tMinStatus, bool tMaxStatus, bool[] coeffStatus)
        {
            EqStatus = eqnStatus;
            TUStatus = tempStatus;
            PUStatus = propStatus;
            LogStatus = logStatus;
            PBStatus = basisStatus;
            TcStatus = tcStatus;
            TminStatus = tMinStatus;
            TmaxStatus = tMaxStatus;
            // All ten flags are cleared first, so a shorter array leaves the rest false: a
            // 4-element array sets flags 0 to 3 and clears 4 to 9. An array longer than ten makes
            // Array.Copy throw.
            for (int i = 0; i < 10; i++)
            {
                CoeffStatus[i] = false;
            }

            System.Array.Copy(coeffStatus, CoeffStatus, coeffStatus.Length);
        }

        public void SetOverriddenData(int? equNumber, TempUnit tempUnit, PropUnit uom, LogForm logs, PropBasis basis,
            double tc, double? tmin, double? tmax, double[] coeffs)
        {
            Equation = equNumber;
            TempUnit = tempUnit;
            PropUnit = uom;
            Log = logs;
            Basis = basis;
            TC = tc;
            TMin = tmin;
            TMax = tmax;
            // Writes keys 0 to coeffs.Length - 1; keys at or above that length keep their earlier
            // values.
            for (int i = 0; i < coeffs.Length; i++)
            {
                Coeffs[i] = coeffs[i];
            }
        }

        public bool IsOverriden()
        {
            return EqStatus || TUStatus || PUStatus || LogStatus || PBStatus || TcStatus || TminStatus || TmaxStatus ||
                   CoeffStatus.Contains(true);
        }

        /// <summary>
        /// Returns (false, 1) unless the property is one of the three specific enthalpies and the
        /// equation number is a key of CpCoefsToHCoefsMapping. In that case it returns (true, 2) if
        /// that entry's first item is true, and (true, 1) otherwise.
        /// </summary>
        public (bool, int) HToCpAdjustment()
        {
            bool hasHToCpConversion = false;
            int multiplierForH = 1;

            if (Property == CorrProperty.SpecificEnthalpyVapor ||
                Property == CorrProperty.SpecificEnthalpyLiquid ||
                Property == CorrProperty.SpecificEnthalpyMixed)
            {
                if (Equation.HasValue)
                {
                    if (Constants.CpCoefsToHCoefsMapping.ContainsKey(Equation.Value))
                    {
                        hasHToCpConversion = true;
                        if (Constants.CpCoefsToHCoefsMapping[Equation.Value].Item1)
                            multiplierForH += 1;
                    }
                }
            }

            return (hasHToCpConversion, multiplierForH);
        }
    }
}
