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
            // fall through to NotAValue.
            if (obj is string)
            {
                return ValueDataType.String;
            }

            if (obj is short)
            {
                return ValueDataType.Int16;
            }

            if (obj is int)
            {
                return ValueDataType.Int32;
            }

            if (obj is long)
            {
                return ValueDataType.Int64;
            }

            if (obj is ushort)
            {
                return ValueDataType.UInt16;
            }

            if (obj is uint)
            {
                return ValueDataType.UInt32;
            }

            if (obj is ulong)
            {
                return ValueDataType.UInt64;
            }

            // Only double is matched, so a float yields NotAValue and is not widened.
            if (obj is double)
            {
                return ValueDataType.Double;
            }

            if (obj is System.Guid)
            {
                return ValueDataType.UUID;
            }

            if (obj is bool)
            {
                return ValueDataType.Boolean;
            }

            if (obj is System.DateTime)
            {
                return ValueDataType.DateTime;
            }

            // default case - unrecognized
            return ValueDataType.NotAValue;
        }
    }
}
