namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common
{
    /// <summary>
    /// ArchestrA data type.
    /// </summary>
    public enum DataType : ushort
    {
        /// <summary>
        /// Type Byte
        /// </summary>
        TypeByte = 0,
        /// <summary>
        /// Type Char
        /// </summary>
        TypeChar = 1,
        /// <summary>
        /// Type Int16
        /// </summary>
        TypeInt16 = 2,
        /// <summary>
        /// Type UInt16
        /// </summary>
        TypeUInt16 = 3,
        /// <summary>
        /// Type Int32
        /// </summary>
        TypeInt32 = 4,
        /// <summary>
        /// Type UInt32
        /// </summary>
        TypeUInt32 = 5,
        /// <summary>
        /// Type Int64
        /// </summary>
        TypeInt64 = 6,
        /// <summary>
        /// Type UInt64
        /// </summary>
        TypeUInt64 = 7,
        /// <summary>
        /// Type Float
        /// </summary>
        TypeFloat = 8,
        /// <summary>
        /// Type Double
        /// </summary>
        TypeDouble = 9,
        /// <summary>
        /// Type string
        /// </summary>
        TypeString = 10,
        /// <summary>
        /// Type DateTime
        /// </summary>
        TypeDateTime = 11,
        /// <summary>
        /// Type Duration
        /// </summary>
        TypeDuration = 12,
        /// <summary>
        /// Type Guid
        /// </summary>
        TypeGuid = 13,
        /// <summary>
        /// Type ByteString
        /// </summary>
        TypeByteString = 14,
        /// <summary>
        /// Type LocaleID
        /// </summary>
        TypeLocaleID = 15,
        /// <summary>
        /// Type LocalizedText
        /// </summary>
        TypeLocalizedText = 16,
        /// <summary>
        /// Type Bool
        /// </summary>
        TypeBool = 17,
        /// <summary>
        /// Type SByte
        /// </summary>
        TypeSByte = 18,
        /// <summary>
        /// Type Error Status
        /// </summary>
        TypeErrorStatus = 19,
        /// <summary>
        /// Type Enum
        /// </summary>
        TypeEnum = 20,
        /// <summary>
        /// Type Array of Byte
        /// </summary>
        TypeByteArray = 40,
        /// <summary>
        /// Type Array of Char
        /// </summary>
        TypeCharArray = 41,
        /// <summary>
        /// Type Array of Int16
        /// </summary>
        TypeInt16Array = 42,
        /// <summary>
        /// Type Array of UInt16
        /// </summary>
        TypeUInt16Array = 43,
        /// <summary>
        /// Type Array of Int32
        /// </summary>
        TypeInt32Array = 44,
        /// <summary>
        /// Type Array of UInt32
        /// </summary>
        TypeUInt32Array = 45,
        /// <summary>
        /// Type Array of Int64
        /// </summary>
        TypeInt64Array = 46,
        /// <summary>
        /// Type Array of UInt64
        /// </summary>
        TypeUInt64Array = 47,
        /// <summary>
        /// Type Array of Float
        /// </summary>
        TypeFloatArray = 48,
        /// <summary>
        /// Type Array of Double
        /// </summary>
        TypeDoubleArray = 49,
        /// <summary>
        /// Type Array of string
        /// </summary>
        TypeStringArray = 50,
        /// <summary>
        /// Type Array of DateTime
        /// </summary>
        TypeDateTimeArray = 51,
        /// <summary>
        /// Type Array of Duration
        /// </summary>
        TypeDurationArray = 52,
        /// <summary>
        /// Type Array of Guid
        /// </summary>
        TypeGuidArray = 53,
        /// <summary>
        /// Type Array of ByteString
        /// </summary>
        TypeByteStringArray = 54,
        /// <summary>
        /// Type Array of LocaleID
        /// </summary>
        TypeLocaleIDArray = 55,
        /// <summary>
        /// Type Array of LocalizedText
        /// </summary>
        TypeLocalizedTextArray = 56,
        /// <summary>
        /// Type Array of Bool
        /// </summary>
        TypeBoolArray = 57,
        /// <summary>
        /// Type Array of SByte
        /// </summary>
        TypeSByteArray = 58,
        /// <summary>
        /// Type Array of Enum
        /// </summary>
        TypeEnumArray = 60,
        TypeDateTimeSpan = 61,
        TypeDiagnosticInfo = 62,
        TypeCellArrayind = 63,
        TypeCellArrayint32 = 64,
        TypeIndirectField = 65,
        TypeIndirectArrayint32 = 66,
        TypeIndirectArrayind = 67,
        TypeIndirectCell = 68,
        TypeIndirectCellArrayint32 = 69,
        TypeIndirectCellArrayind = 70,
        TypeIndirectCellAntennaRef = 71,
        TypeIndirectCellAntennaRefArrayint32 = 72,
        TypeIndirectCellAntennaRefArrayind = 73,
        TypeIndirectArrayint32ElementRefNoSpacingArray = 74,
        TypeIndirectRefArrayElementRef = 75,
        /// <summary>
        /// Type Unknown
        /// </summary>
        TypeUnknown = 65535
    }
}
