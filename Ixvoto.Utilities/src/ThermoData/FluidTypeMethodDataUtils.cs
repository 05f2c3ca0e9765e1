using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixvoto.Utilities.ThermoData
{
    /// <summary>
    /// The arrays are stored as given, so either list is null when null was passed.
    /// </summary>
    public class FluidTypeBipParameterData : IFluidTypeBipParameterData
    {
        private readonly double[] parameterValues;
        private readonly string[] parameterTooltips;

        public List<int> AlphaForms { get; } = new List<int>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameterValues">Parameter Values</param>
        /// <param name="parameterTooltips">ParameterTooltips</param>
        public FluidTypeBipParameterData(double[] parameterValues, string[] parameterTooltips = null)
        {
            this.parameterValues = parameterValues;
            this.parameterTooltips = parameterTooltips;
        }

        public IReadOnlyList<double> ParameterValues => parameterValues;
        public IReadOnlyList<string> ParameterTooltips => parameterTooltips;
    }

    /// <summary>
    /// This model stores an overridden bip cell's value, enabling reverting edits by a user to go to the 
    /// Key = Overridden data key for the compositie based upon the displayed name.
    /// Value = OverriddenBipData
    /// </summary>
    public class OverriddenBipData
    {
        public string ComponentPairKey { get; set; }
        public string BipParameterName { get; set; }
        public string MethodName { get; set; }
        public string UpdateBipCellValue { get; set; }
    }

    /// <summary>
    /// Name, tooltip and editability are fixed at construction; the remaining values can be set
    /// later.
    /// </summary>
    public class PropertyColumnData
    {
        public PropertyColumnData(string columnName, string tooltip, bool isEditable)
        {
            ColumnName = columnName;
            Tooltip = tooltip;
            IsEditable = isEditable;
        }

        public string ColumnName { get; }

        public string Tooltip { get; }

        public bool IsEditable { get; }

        public string Attribute { get; set; }

        public string AttributeTooltip { get; set; }

        public string FallBackValue { get; set; }
    }

    /// <summary>
    /// This Static Class defines some methods for the Binary Pairs Dictionary and Data.
    /// </summary>
    public static class FluidTypeMethodDataUtils
    {
        public const char BankSeparator = ':';

        /// <summary>
        /// Creates the Binary data key.
        /// </summary>
        /// <param name="compName1">Component 1 name.</param>
        /// <param name="compName2">Component 2 name.</param>
        /// <returns>Returns the Key to use to store and hash for Binary data.</returns>
        public static string CreateBipDataKey(string compName1, string compName2)
        {
            // Null or empty names throw ArgumentException rather than ArgumentNullException.
            if (string.IsNullOrEmpty(compName1))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "compi is null or empty {0}", compName1));
            }

            if (string.IsNullOrEmpty(compName2))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "compj is null or empty {0}", compName2));
            }

            // Order is kept, so (x, y) and (y, x) give different keys. A '#' inside a name is not
            // escaped: ("a#b", "c") and ("a", "b#c") both give "a#b#c".
            var builder = new StringBuilder();
            builder.Append(compName1);
            builder.Append('#');
            builder.Append(compName2);

            return builder.ToString();
        }

        /// <summary>
        /// Parses the output of BinaryDataPairParameterData.Key (normalized MethodKey) and returns the index as an integer.
        /// </summary>
        public static bool GetDataIndexForConstantData(string key, out int index)
        {
            // On failure index stays -1 when no brackets are found, but becomes 0 when the bracket
            // content is not an integer.
            index = -1;
            Match match = Regex.Match(key ?? string.Empty);
            // Only the first bracketed group is read: "X[3][7]" gives 3. NumberStyles.Any also
            // accepts separators and spaces, e.g. "[ 1,000 ]" gives 1000.
            return match.Success && int.TryParse(match.Groups["content"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out index);
        }

        /// <summary>
        /// [content1][content2]...[contentN]
        /// </summary>
        private static readonly Regex Regex = new Regex(@"\[(?<content>(.*?))\]");
    }
}
