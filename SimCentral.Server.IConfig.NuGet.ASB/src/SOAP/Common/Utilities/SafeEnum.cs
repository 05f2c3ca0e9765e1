/*
 * Parses text into an enum without regard to case and accepts the result only if it names a
 * defined member. Otherwise it returns false along with the type's default value.
 */
using System;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Utilities
{
    public static class SafeEnum
    {
        #region TryParse

        public static bool TryParse<TEnum>(string inputValue, out TEnum enumValue) where TEnum : struct
        {
            var isParsed = true;
            TEnum validEnum;

            isParsed = Enum.TryParse(inputValue, true, out validEnum);
            // Enum.TryParse also accepts numeric text such as "42", and IsDefined rejects that
            // result unless some member has the value 42.
            if (isParsed && !Enum.IsDefined(typeof(TEnum), validEnum))
            {
                isParsed = false;
                validEnum = default(TEnum);
            }

            enumValue = validEnum;
            return isParsed;
        }

        #endregion
    }
}
