using System;
using System.Text;

namespace TDMAccess
{
    /// <summary>
    /// CAS registry numbers. The number is stored as one integer (71-43-2 is 71432); its last
    /// digit is the check digit: the sum of the other digits, each times its position counted
    /// from the right, modulo 10.
    /// </summary>
    public class CASNo
    {
        public const string INVALID = "Invalid Number";

        /// <summary>Formats 71432 as "71-43-2", or returns "Invalid Number".</summary>
        public static string getCASString(int casNum)
        {
            string digits = casNum.ToString();
            if (casNum <= 0 || digits.Length < 5 || !isCheckDigitValid(digits))
                return INVALID;
            return digits.Substring(0, digits.Length - 3) + "-" + digits.Substring(digits.Length - 3, 2) + "-" + digits.Substring(digits.Length - 1);
        }

        /// <summary>
        /// Reads "71-43-2" (dashes optional) as 71432. Returns -2 when the text holds no number,
        /// -1 when its check digit is wrong.
        /// </summary>
        public static int getCASNum(string casString)
        {
            StringBuilder digits = new StringBuilder();
            foreach (char c in (casString ?? "").Trim())
            {
                if (char.IsDigit(c))
                    digits.Append(c);
                else if (c != '-')
                    return -2;
            }
            int casNum;
            if (digits.Length < 5 || !int.TryParse(digits.ToString(), out casNum))
                return -2;
            return isCheckDigitValid(digits.ToString()) ? casNum : -1;
        }

        private static bool isCheckDigitValid(string digits)
        {
            int sum = 0;
            for (int i = digits.Length - 2, weight = 1; i >= 0; i--, weight++)
                sum += (digits[i] - '0') * weight;
            return sum % 10 == digits[digits.Length - 1] - '0';
        }
    }
}
