/*
 * Formats and prints messages and parses numbers for the importer. PrintLine counts errors and
 * warnings by the message prefix and writes each line to the console and, when open, the report.
 * The bank helpers keep a pending header in Globals, so it is printed once, before the first data
 * line after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PPDXImport
{
    class Utilities
    {
        internal static string UpcaseString(string work)
        {
            return work.ToUpper();
        }

        internal static string FixSetID(string setID)
        {
            // "ab.c-d_e" becomes "ABCDE".
            return UpcaseString(setID).Replace(".", "").Replace("-", "").Replace("_", "");
        }

        internal static bool MatchKeyword(string one, string two)
        {
            // Compares at most 12 characters with case ignored. So "LiquidDensityX" matches
            // "LIQUIDDENSITY", but "ABC" does not match "ABCD".
            return string.Compare(one, 0, two, 0, 12, StringComparison.OrdinalIgnoreCase) == 0;
        }

        internal static double? ConvertToDouble(Token token)
        {
            // "$" marks a missing value and gives null without a warning.
            if (token.Text == "$")
            {
                return null;
            }

            if (double.TryParse(token.Text.Replace('d', 'e').Replace('D', 'E'), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double result))
            {
                return result;
            }

            PrintLine("*** Warning - invalid numeric value '{0}' found at line {1}, column {2}", token.Text, token.Line, token.Column);
            return null;
        }

        internal static void PrintLine(string format, params object[] args)
        {
            // The prefix of the format string, not of the final text, decides which counter rises.
            if (format.StartsWith("*** Error"))
            {
                Globals.nError++;
            }
            else if (format.StartsWith("*** Warning"))
            {
                Globals.nWarn++;
            }
            format = format.Replace("\t", "    ");
            Globals.console.WriteLine(format, args);
            if (Globals.report != null)
            {
                Globals.report.WriteLine(format, args);
            }
        }

        /// <summary>
        /// An empty set prints nothing, and the second line of the plural form is not counted as a
        /// warning.
        /// </summary>
        internal static void PrintUnrecognizedWarning(SortedSet<string> unrecognized, string singular, string plural)
        {
           if (unrecognized.Count == 1)
            {
               PrintLine("*** Warning - {0} - {1}", singular, unrecognized.ToArray()[0]);
            }
           else if (unrecognized.Count > 1)
            {
               PrintLine("*** Warning - {0}", plural);
               PrintLine("*** {0}", string.Join(", ", unrecognized));
            }
        }

        internal static void PrintBankHeader(string format, params object[] args)
        {
            Globals.bankHeader = string.Format(format, args);

            Globals.console.WriteLine("      {0}", Globals.bankHeader);
        }

        internal static void PrintBankData(string format, params object[] args)
        {
            string dataLine = string.Format(format, args);

            // A pending header gets a blank line before it. Clearing both headers afterwards
            // leaves the header column blank on later lines.
            if (!string.IsNullOrEmpty(Globals.bankHeader))
            {
                Globals.report.WriteLine();
            }

            Globals.report.WriteLine("      {0,-25}{1}", Globals.bankHeader, dataLine);

            Globals.bankHeader = "";
            Globals.componentHeader = "";
        }
    }
}
