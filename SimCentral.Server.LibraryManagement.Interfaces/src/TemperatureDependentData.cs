/*
 * Carries one temperature-dependent correlation for display and editing: equation number, units,
 * log form, basis, critical temperature, valid range, coefficients with their tooltips, and chart
 * points. Apart from the constructor argument, every value is set by callers after construction.
 */
using System.Collections.Generic;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public class TemperatureDependentData : IThermoPropertyData
    {
        private readonly CorrProperty corrProperty;

        /// <summary>
        /// These lists are get-only but mutable: they start empty and callers fill them in place.
        /// </summary>
        public List<string> CoeffsTooltip { get; } = new List<string>();
        public List<double> Coeffs { get; } = new List<double>();
        public List<int> CorrelationNumbers { get; } = new List<int>();

        public List<string> LogForms { get; } = new List<string>();


        public TemperatureDependentData(CorrProperty corrProperty)
        {
            this.corrProperty = corrProperty;
        }
        public string EquNumbersTooltip { get; set; }
        /// <summary>
        /// Nullable, like TMin and TMax, so an absent equation number or bound stays distinct from
        /// zero.
        /// </summary>
        public int? EquNumbers { get; set; }
        public TempUnit TempUnits { get; set; }
        public PropUnit PropUnits { get; set; }
        public string PropUnitsDesc { get; set; }
        public string PropUnitsDescTooltip { get; set; }
        public LogForm Logs { get; set; }
        public string LogsDesc { get; set; }
        public string LogsDescTooltip { get; set; }
        public PropBasis Basis { get; set; }
        public string TCTooltip { get; set; }
        public double TC { get; set; }
        public string TMinTooltip { get; set; }
        public double? TMin { get; set; }
        public string TMaxTooltip { get; set; }
        public double? TMax { get; set; }
        /// <summary>
        /// Derived from Coeffs, so it always matches the list length; an empty list gives 0.
        /// </summary>
        public int NoOfCoeffs => Coeffs.Count;
        public string NoOfCoeffsTooltip { get; set; }
        public bool IsEditable { get; set; }
        public IReadOnlyList<PlotData> TempPropertyChartData { get; set; }
    }
}
