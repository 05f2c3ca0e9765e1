using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{
    /// <summary>
    /// This class provide helpful methods to convert between incompatible system.
    /// </summary>
    public static class ValueConverter
    {
        /// <summary>
        /// Gets the ValueDataType based on the Type of the give object
        /// </summary>
        /// <param name="obj">The object to inspect</param>
        /// <returns>The matching ValueDataType</returns>
        public static ValueDataType GetDataType(object obj)
        {
            // Only exact runtime types match; a boxed byte, float, decimal or enum, and also null,
            // fall through to TypeString.
            if (obj is string)
            {
                return ValueDataType.TypeString;
            }

            if (obj is short)
            {
                return ValueDataType.TypeShort;
            }

            if (obj is int)
            {
                return ValueDataType.TypeInt;
            }

            if (obj is long)
            {
                return ValueDataType.TypeLong;
            }

            if (obj is ushort)
            {
                return ValueDataType.TypeUnsignedShort;
            }

            if (obj is uint)
            {
                return ValueDataType.TypeUnsignedInt;
            }

            if (obj is ulong)
            {
                return ValueDataType.TypeUnsignedLong;
            }

            // Only double is matched, so a float yields TypeString and is not widened.
            if (obj is double)
            {
                return ValueDataType.TypeDouble;
            }

            if (obj is System.Guid)
            {
                return ValueDataType.TypeGuid;
            }

            if (obj is bool)
            {
                return ValueDataType.TypeBoolean;
            }

            if (obj is System.DateTime)
            {
                return ValueDataType.TypeDateTime;
            }

            // default case - unrecognized: the V3 value types have no "not a value", so it goes as text
            return ValueDataType.TypeString;
        }
    }
}
