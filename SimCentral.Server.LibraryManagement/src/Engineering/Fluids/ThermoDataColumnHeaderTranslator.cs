/*
 * Converts thermo data column headers from stored markup to display text.
 * AddMethodDataColumnHeader either unwraps a \text{...} quantity into a plain label with names
 * such as Tc and Pc, or rewrites each subscript group through TranslateHeader. TranslateHeader
 * turns a Greek command prefix into its symbol, or appends the internal units for the column's UOM
 * class. The static helpers swap Greek symbols and names, strip parenthesised units, and reduce
 * subscripts for tooltips. The units helper is the only instance state.
 */
using System.Text.RegularExpressions;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    public class ThermoDataColumnHeaderTranslator
    {
        private readonly IInternalUnitsHelper internalUnitsHelper;

        /// <summary>
        /// Group 1 is an optional Greek command, and group 3 is the subscript text between _{ and
        /// the first closing brace.
        /// </summary>
        private const string BipRegex = "(\\\\alpha|\\\\beta|\\\\theta|\\\\eta)?(_{)(.*?)(})";
        private const string UomRegex = "\\s*\\(.*?\\)";
        private const string AlphaEng = "\\alpha";
        private const string BetaEng = "\\beta";
        private const string ThetaEng = "\\theta";
        private const string EtaEng = "\\eta";
        private const string AlphaGreek = "α";
        private const string BetaGreek = "β";
        private const string ThetaGreek = "Θ";
        private const string EtaGreek = "η";
        private const string RemoveCharsRegex = @"(\\text{\\?)(.*)(})";
        private const string RemovableCharsRegexAdditional = @"\\text{|{}|\\";


        public ThermoDataColumnHeaderTranslator(IInternalUnitsHelper internalUnitsHelper)
        {
            this.internalUnitsHelper = internalUnitsHelper;
        }

        public string AddMethodDataColumnHeader((string[] items, string[] itemUomClasses) tableFormat, int columnIndex)
        {
            var quantityMatch = Regex.Match(tableFormat.items[columnIndex], RemoveCharsRegex);

            if (quantityMatch.Success)
            {
                // As an example, \text{VC (m}^3\text{/kmol)} captures VC (m}^3\text{/kmol). This
                // step drops \text{ from it, } then becomes ), giving VC (m)^3/kmol), which turns
                // into VC (m3/kmol) and finally Vc (m3/kmol).
                var units = Regex.Replace(quantityMatch.Groups[2].Value, RemovableCharsRegexAdditional, string.Empty);

                return Regex.Replace(units, "}", ")")
                    .Replace("m)^3", "m3")
                    .Replace("TC (", "Tc (")
                    .Replace("PC (", "Pc (")
                    .Replace("VC (", "Vc (")
                    .Replace("ZC", "Zc");
            }

            // Text outside the subscript matches is kept, and itemUomClasses must have an entry at
            // columnIndex whenever a match occurs.
            return Regex.Replace(tableFormat.items[columnIndex], BipRegex, match =>
            {
                return TranslateHeader(match, tableFormat.itemUomClasses[columnIndex]);
            });
        }

        public static string TranslateGreekToEngSymbol(string text)
        {
            // Only the first letter found, tested in alpha, beta, theta, eta order, is replaced,
            // but every occurrence of it is. For example, α12 becomes alpha12, the English
            // constant without its backslash.
            if (text.Contains(AlphaGreek))
            {
                return Regex.Replace(text, AlphaGreek, AlphaEng.Substring(1, AlphaEng.Length - 1));
            }
            else if (text.Contains(BetaGreek))
            {
                return Regex.Replace(text, BetaGreek, BetaEng.Substring(1, BetaEng.Length - 1));
            }
            else if (text.Contains(ThetaGreek))
            {
                return Regex.Replace(text, ThetaGreek, ThetaEng.Substring(1, ThetaEng.Length - 1));
            }
            else if (text.Contains(EtaGreek))
            {
                return Regex.Replace(text, EtaGreek, EtaEng.Substring(1, EtaEng.Length - 1));
            }

            return text;
        }

        public static string TranslateUomTextToUomLessText(string text)
        {
            // Drops each parenthesised part along with its leading whitespace, so Tc (K) becomes
            // Tc.
            return Regex.Replace(text, UomRegex, string.Empty);
        }

        public static string TranslateTooltip(string text)
        {
            // Keeps only the subscript text, so \alpha_{ij} becomes ij.
            return Regex.Replace(text, BipRegex, __ => __.Groups[3].Value);
        }

        internal static string TranslateEngToGreekSymbol(string text)
        {
            // Matches whole strings only and returns anything else unchanged.
            switch (text)
            {
                case AlphaEng:
                    text = AlphaGreek;
                    break;
                case BetaEng:
                    text = BetaGreek;
                    break;
                case ThetaEng:
                    text = ThetaGreek;
                    break;
                case EtaEng:
                    text = EtaGreek;
                    break;
            }

            return text;
        }

        private string TranslateHeader(Match match, string uomClass)
        {
            string value = match.Groups[3].Value;
            // A Greek prefix takes precedence, so \alpha_{ij} gives αij and no units are appended
            // even when uomClass is set.
            if (match.Groups[1].Success)
            {
                return $"{TranslateEngToGreekSymbol(match.Groups[1].Value)}{match.Groups[3].Value}";
            }

            if (!string.IsNullOrEmpty(uomClass))
            {
                value = $"{match.Groups[3].Value} ({internalUnitsHelper.GetInternalUnits(uomClass)})";
            }

            return value;
        }
    }
}
