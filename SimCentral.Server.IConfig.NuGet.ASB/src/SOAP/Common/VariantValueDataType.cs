using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common
{
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18033")]
    [XmlType(Namespace = "urn:data.asb.iom:3", IncludeInSchema = false)]
    public enum VariantValueDataType : int
    {
        TypeAnyUri,

        TypeBase64Binary,

        TypeBoolean,

        TypeByte,

        TypeChar,

        TypeDate,

        TypeDateTime,

        TypeDecimal,

        TypeDouble,

        TypeDuration,

        TypeFloat,

        TypeGDay,

        TypeGMonth,

        TypeGMonthDay,

        TypeGYear,

        TypeGYearMonth,

        TypeGuid,

        TypeHexBinary,

        TypeInt,

        TypeInteger,

        TypeLanguage,

        TypeLong,

        TypeNegativeInteger,

        TypeNonNegativeInteger,

        TypeNonPositiveInteger,

        TypeNormalizedString,

        TypePositiveInteger,

        TypeQName,

        TypeShort,

        TypeString,

        TypeTime,

        TypeToken,

        TypeUnsignedByte,

        TypeUnsignedInt,

        TypeUnsignedLong,

        TypeUnsignedShort,

        TypeVariantValueArray,
    }
}
