using System;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Utilities
{
    /// <summary>
    /// Helper class for Enum conversions
    /// </summary>
    public static class SafeEnum
    {
        /// <summary>
        /// Validates the input enumeration values against the enum type, root in 
        /// case someone passes an out-of-range index into the method.
        /// Ignores string case.
        /// </summary>
        /// <typeparam name="TEnum">An enumeration type</typeparam>
        /// <param name="inputValue">The value to convert from</param>
        /// <param name="enumValue">The resulting enumeration</param>
        /// <returns>True if successful</returns>
        [SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate",
            Justification = "Generics cannot be used here because of the TEnum constraint being an Enum")]
        public static bool TryParse<TEnum>(string inputValue, out TEnum enumValue) where TEnum : struct // Enum constraint
        {
            // success is always overwritten by the Enum.TryParse result below, so this initial
            // value never reaches the caller.
            bool success = true;
            // Enum.TryParse also accepts numeric strings such as "42" and comma-separated names. A
            // parse can therefore succeed with a value that no member defines, and the IsDefined
            // check turns that case into a failure.
            TEnum enumerationValue;

            // Convert the string to the enum value
            success = Enum.TryParse<TEnum>(inputValue, true, out enumerationValue);

            //The enumerationValue is not in range of the enum list, this miss-behavior wans't noted until .NET 4.0
            if (success && !Enum.IsDefined(typeof(TEnum), enumerationValue))
            {
                //Set success to false
                success = false;
                //Reset the evnum value
                enumerationValue = default(TEnum);
            }

            // On any failure, including null or empty input, the caller gets default(TEnum),
            // whether parsing or the range check failed.
            enumValue = enumerationValue;

            return success;
        }
    }
}
