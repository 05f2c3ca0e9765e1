/*
 * Reads one fluid's thermo data in fixed shapes: most members return named tuples of parallel
 * arrays, a few hand arrays back through out parameters, and nullable doubles appear where a value
 * may be absent. Components, methods and correlations are chosen by int index or number, property
 * groups by ConstantPropertyType and correlations by CorrProperty.
 */
using System.Collections.Generic;

namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The thermo server's data of one fluid (methods, component and correlation data) that the
    /// thermo data editor reads.
    /// </summary>
    public interface IThermoData
    {
        /// <summary>
        /// Each entry pairs a constant-property group with a title and a column count; the group is
        /// the ConstantPropertyType that GetConstantPropertyValues and
        /// GetDefaultConstantPropertyValues take.
        /// </summary>
        IEnumerable<(ConstantPropertyType propertyType, string title, int columns)> ConstantPropertyTypeNames { get; }

        /// <summary>
        /// Same shape for correlations, keyed by the CorrProperty that the temperature-dependent
        /// members take.
        /// </summary>
        IEnumerable<(CorrProperty propertyType, string title, int columns)> TempDepPropertyList { get; }

        IReadOnlyList<string> MethodList { get; }

        (string[] names, string[] casNumbers, int[] attributes, string[] formulas) GetConstantPropertySummary();

        (double?[,] constants, bool[,] validity) GetConstantPropertyValues(ConstantPropertyType propertyType);

        /// <summary>
        /// Unlike GetConstantPropertyValues, this hands its array back through an out parameter and
        /// carries no validity array.
        /// </summary>
        void GetDefaultConstantPropertyValues(ConstantPropertyType propertyType, out double?[,] data);

        int[] GetDefaultComponentPhase();

        (string[] headerNames, ThermoDataType[] columnDataTypes, string[] thermoMethodHeaders, string[] columnToolTips) GetCompDataTableFormat(string property);

        (int? equationNumber, TempUnit tempUnit, PropUnit propUnit, LogForm logForm, PropBasis propBasis, double criticalTemperature, double? minimumTemperature, double? maximumTemperature, double[] coefficients,
            (bool equationNumber, bool tempUnit, bool propUnit, bool logForm, bool propBasis, bool criticalTemperature, bool minimumTemperature, bool maximumTemperature, bool[] coefficients) overriddenStatus,
            string equationNumberToolTip) GetTemperatureDependentProperty(int componentIndex, CorrProperty property);

        (int? equationNumber, TempUnit tempUnit, PropUnit propUnit, LogForm logForm, PropBasis propBasis, double criticalTemperature, double? minimumTemperature, double? maximumTemperature, double[] coefficients) GetDefaultTemperatureDependentProperty(int componentIndex, CorrProperty property);

        IEnumerable<int> GetTemperatureDependentPropertyCorrelationNumbers(CorrProperty property);

        /// <summary>
        /// GetTemperatureDependentProperty returns an int? equation number, but this takes an int,
        /// so a null number has to be handled before log forms are looked up.
        /// </summary>
        IEnumerable<string> GetTemperatureDependentPropertyLogForms(int equationNumber);

        double GetTemperatureDependentPropertyValue(int componentIndex, CorrProperty property, double temperature, bool pKEpr2);

        string[] GetMethodEquations(int methodIndex);

        string[] GetComponentCorrelationEquation(int correlationNumber);

        string[] GetMethodParameterTypes(int methodIndex);

        void GetSummaryData(int methodIndex, out DataSource[,] dataSourceInfo);

        /// <summary>
        /// Takes two component indexes and hands one nullable array back through out on each call.
        /// </summary>
        void GetMethodData(int methodIndex, int componentI, int componentJ, out double?[] data);

        (int[] componentIndexes, string[] columnHeadings, string[,] parameterNames, double?[,] values) GetUnaryMethodData(int methodIndex);

        (int[,] ComponentIndexes, string[] ColumnHeadings, double?[,] Values, bool[,] IsUserSet, bool[] IsUomEditable) GetAllMethodData(int methodIndex, int parameterIndex);

        (string[] TableHeadings, string[] UOMClasses, string[] Tooltips) GetTableFormat(int methodIndex);

        IEnumerable<int> GetAlphaForms();

        (double[] value, bool[] user, double[] temperatureLimits, bool[] isLimitSet, string correlationName) GetAlphaFormCorrData(string componentName, ref int datasetNumber);

        /// <summary>
        /// Takes a dataset number of the kind that GetAlphaFormCorrData receives by ref and may
        /// change.
        /// </summary>
        string GetAlphaFormEquation(int datasetNumber);

        int GetAlphaCoeffCount(int datasetNumber);
    }
}
