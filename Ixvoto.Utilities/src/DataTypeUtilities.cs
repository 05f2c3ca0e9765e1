using System;
using System.Globalization;

namespace Ixvoto.Utilities
{
    public static class DataTypeUtilities
    {
        /// <summary>
        /// Extends the string TryConvert so you don't need to specify the target type. It seems like there are C# 
        /// language reasons that this can't be done as an extension method.
        /// </summary>
        /// <typeparam name="T">a type that is convertible</typeparam>
        /// <param name="value">a value (any object) that can be converted to type T</param>
        /// <returns>true iff the value is convertible to T</returns>
        public static bool IsValidValueToType<T>(object value)
        {
            try
            {
                AssertUtilities.IsNotNull(value);

                // Double is checked separately so that the validation below, which also rejects
                // NaN and infinity, is used.
                if (typeof(T) == typeof(double))
                {
                    // .Net Double.TryParse() allows an empty string to be used as a double.  Add validation for that.
                    return IsValidDoubleValue(value.ToString());
                }

                var convertedValue = (T)Convert.ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
                // A null value never gets here: IsNotNull throws AssertException, which is not
                // caught.
                return convertedValue != null;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true if the provided value can be parsed to a non NaN double.
        /// Note:  Unlike a straight call to .Net Double.TryParse(), this will NOT allow 
        /// an empty string to be passed in and pass it off as a double.
        /// </summary>
        /// <param name="value">Value that we want to check if we can convert to a double. Cannot be null.</param>
        /// <returns>true if the provided value can be parsed to a double that is not a NaN.  false otherwise.</returns>
        public static bool IsValidDoubleValue( string value )
        {
            // Custom validation class detects attempt to parse an empty string to a double.  Calling straight C# double.TryParse() does not complain 
            // about the conversion.  Instead it just returns a default value of 0.  
            //
            // If it doesn't have 1 or more characters, we want to return false.

            // .NET Double TryParse is considered as our proposed "IsValid" because
            // it provides a reliable way to determine if covert is possible or not.

            // ReSharper disable once TooWideLocalVariableScope
            NumberStyles numberStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent;

            // NumberStyles has no AllowThousands, so "1,000" fails under en-US while "1e3" and
            // "5-" pass.
            if( !double.TryParse( value, numberStyles, CultureInfo.CurrentCulture, out double result ) )
            {
                return false;
            }

            // NaN and infinity are not accepted as valid values.
            if( double.IsNaN( result ) || double.IsInfinity( result ) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Convert specified string to int type. The function is based on handle bug 223386, 
        /// that the double type value is bigger, to int type is negative.
        /// </summary>
        /// <param name="input">Input value</param>
        /// <returns>Convert result</returns>
        public static int ConvertToInt(string input)
        {
            // On failure, including overflow such as "3000000000" or a decimal string such as
            // "1.5", value is 0.
            int value;
            int.TryParse(input, out value);
            return value;
        }
    }
}
