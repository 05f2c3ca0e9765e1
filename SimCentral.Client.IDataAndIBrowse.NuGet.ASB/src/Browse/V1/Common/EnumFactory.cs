namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common
{
    /// <summary>
    /// Converts a data type to and from the number a variant carries it as.
    /// </summary>
    public static class EnumFactory
    {
        public static ushort DataTypeToInt(DataType dataType)
        {
            return (ushort)dataType;
        }

        public static DataType IntToDataType(int value)
        {
            return (DataType)value;
        }
    }

    /// <summary>
    /// A value of an enumeration: its ordinal and the text of that ordinal.
    /// </summary>
    public class CustomEnum
    {
        public short ordinal;

        public string OrdinalValue { get; set; }
    }
}
