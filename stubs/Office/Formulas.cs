// Stand-in for Excel's calculation (part of the host stand-in in Excel.cs): a cell's formula is a
// constant ("text", a number), a cell reference (B3, $B$3, Sheet2!B3) or one call of a user
// function the host holds (Application.Functions) with such arguments, e.g.
// =SCVALUE("M1","T","degC",A1). Excel's own worksheet functions and operators are not here: a
// function the host does not hold gives #NAME?, one that fails gives #VALUE!.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    internal static class Formulas
    {
        private static readonly Regex Call = new Regex(@"^\s*(?<name>[A-Za-z_][A-Za-z0-9_.]*)\s*\((?<args>.*)\)\s*$", RegexOptions.Singleline);
        private static readonly Regex Reference = new Regex(@"^(?:(?<sheet>[^!]+)!)?\$?(?<column>[A-Za-z]{1,3})\$?(?<row>[0-9]+)$");

        public static object Evaluate(Worksheet sheet, string expression)
        {
            var call = Call.Match(expression);
            if (!call.Success)
            {
                try
                {
                    return Argument(sheet, expression.Trim());
                }
                catch (Exception)
                {
                    return "#NAME?";
                }
            }

            if (!sheet.Parent.Application.Functions.TryGetValue(call.Groups["name"].Value, out var function))
            {
                return "#NAME?";
            }

            try
            {
                var arguments = SplitArguments(call.Groups["args"].Value).Select(a => Argument(sheet, a.Trim())).ToArray();
                return function(arguments);
            }
            catch (Exception)
            {
                return "#VALUE!";
            }
        }

        /// <summary>
        /// What typing the text into a cell gives as its value: a number, or the text; nothing for
        /// empty text.
        /// </summary>
        public static object Constant(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : text;
        }

        public static string Text(object value)
        {
            return value is double number ? number.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string Address(int row, int column)
        {
            var letters = new StringBuilder();
            for (var rest = column; rest > 0; rest = (rest - 1) / 26)
            {
                letters.Insert(0, (char)('A' + (rest - 1) % 26));
            }

            return letters.ToString() + row.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The row and column of an address such as "B3" or "$B$3".
        /// </summary>
        public static Tuple<int, int> ParseAddress(string address)
        {
            var match = Reference.Match(address.Trim());
            if (!match.Success || match.Groups["sheet"].Success)
            {
                throw new ArgumentException("Not a cell address: " + address);
            }

            return Tuple.Create(int.Parse(match.Groups["row"].Value, CultureInfo.InvariantCulture), Column(match.Groups["column"].Value));
        }

        private static int Column(string letters)
        {
            return letters.ToUpperInvariant().Aggregate(0, (column, letter) => column * 26 + (letter - 'A' + 1));
        }

        private static object Argument(Worksheet sheet, string text)
        {
            if (text.Length == 0)
            {
                return null;
            }

            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                return text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
            }

            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                return number;
            }

            var reference = Reference.Match(text);
            if (!reference.Success)
            {
                throw new FormatException("Not a constant or a cell reference: " + text);
            }

            var target = reference.Groups["sheet"].Success ? sheet.Parent.Worksheets[reference.Groups["sheet"].Value.Trim('\'')] : sheet;
            var cell = target.GetCell(int.Parse(reference.Groups["row"].Value, CultureInfo.InvariantCulture), Column(reference.Groups["column"].Value), false);
            return cell?.Value;
        }

        /// <summary>
        /// The arguments between the commas that are not inside quotes.
        /// </summary>
        private static IEnumerable<string> SplitArguments(string arguments)
        {
            if (string.IsNullOrWhiteSpace(arguments))
            {
                yield break;
            }

            var current = new StringBuilder();
            var quoted = false;
            foreach (var character in arguments)
            {
                if (character == '"')
                {
                    quoted = !quoted;
                }

                if (character == ',' && !quoted)
                {
                    yield return current.ToString();
                    current.Clear();
                }
                else
                {
                    current.Append(character);
                }
            }

            yield return current.ToString();
        }
    }
}
