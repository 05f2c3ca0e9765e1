using System.Collections.Generic;
using System.Linq;

namespace PPDXImport
{
    /// <summary>
    /// CAS number class.
    /// Valid form is x-xx-x or xx-xx-x or xxx-xx-x
    /// We also need it to convert to an int
    /// Initialize as invalid - only valid if set by our string or int converter
    /// </summary>
    public class Casn
    {
        /// <summary>
        /// All three fields are set together, and only by Validate; a default or rejected Casn is
        /// invalid, with int 0 and an empty string.
        /// </summary>
        private bool isValid;
        private int intValue;
        private string stringValue;

        public Casn()
        {
            isValid = false;
            intValue = 0;
            stringValue = string.Empty;
        }

        /// <summary>
        /// Int to Casn converter - create a digit list from the int
        /// </summary>
        /// <param name="value"></param>
        public static implicit operator Casn(int value)
        {
            Casn casn = new Casn();
            // Zero and negative values stay invalid.
            if (value <= 0)
                return casn;

            List<char> digits = new List<char>();
            // Digits are collected least significant first, e.g. 7732185 gives 5,8,1,2,3,7,7, the
            // same order as the reversed string form.
            while (value != 0)
            {
                digits.Add((value % 10).ToString()[0]);
                value = value / 10;
            }
            casn.Validate(digits);
            return casn;
        }

        /// <summary>
        /// String to Casn converter - check format first
        /// </summary>
        /// <param name="value"></param>
        public static implicit operator Casn(string value)
        {
            Casn casn = new Casn();
            int length = value.Length;
            // The shortest accepted form, x-xx-x, has 6 characters; shorter input is rejected
            // before indexing. A null string throws here.
            if (length < 6)
                return casn;
            // Dashes must sit before the last digit and before the two digits ahead of it.
            if (value[length - 2] != '-')
                return casn;
            if (value[length - 5] != '-')
                return casn;
            
            // extract just the digits; removing the dashes
            // reverse it and remove the 4th and 1st remaining chars (the dashes)
            List<char> digits = value.ToCharArray().ToList();
            digits.Reverse();
            // After reversing, the dashes are at indexes 1 and 4. Index 4 goes first so index 1
            // does not shift.
            digits.RemoveAt(4);
            digits.RemoveAt(1);
            casn.Validate(digits);
            return casn;
        }

        /// <summary>
        /// Checksum and int/string representation of cas number
        /// </summary>
        /// <param name="digits"></param>
        private void Validate(List<char> digits)
        {
            int checkSum = 0;
            int dig = 0;
            int integer = 0;
            int digMultipler = 1;
            foreach (char digit in digits)
            {
                // Any non-digit in the leading part leaves the Casn invalid.
                if (!char.IsDigit(digit))
                    return;
                // Index 0 is the check digit and gets weight 0; the other digits get weights 1, 2,
                // 3... from the right. For 7732-18-5: 8*1+1*2+2*3+3*4+7*5+7*6 = 105, and 105 % 10
                // = 5 matches.
                checkSum += (digit - '0') * dig++;
                integer += (digit - '0') * digMultipler;
                digMultipler *= 10;
            }
            if (checkSum % 10 != digits[0] - '0')
                return;
            isValid = true;
            intValue = integer;
            // Rebuilds the canonical string from the int, e.g. 7732185 becomes "7732-18-5", so any
            // leading zeros typed in the input are dropped.
            stringValue = string.Format("{0}-{1:D2}-{2}", integer / 1000, integer % 1000 / 10, integer % 10);
        }

        /// <summary>
        /// Valid or not
        /// </summary>
        public bool IsValid
        {
            get { return isValid;  }
        }

        /// <summary>
        /// Casn to int converter - compiler knows this can only be through implicit cast
        /// </summary>
        /// <param name="casn"></param>
        public static implicit operator int(Casn casn)
        {
            return casn.intValue;
        }

        /// <summary>
        /// Casn to string converter - compiler knows this can only be through implicit cast
        /// </summary>
        /// <param name="casn"></param>
        public static implicit operator string(Casn casn)
        {
            return casn.stringValue;
        }
    }
}
