namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [XmlTypeAttribute(Namespace = "urn:data.asb.iom:3", IncludeInSchema = false)]
    public enum ValueDataType
    {
        /// <remarks/>
        TypeAnyUri,

        /// <remarks/>
        TypeBase64Binary,

        /// <remarks/>
        TypeBoolean,

        /// <remarks/>
        TypeByte,

        /// <remarks/>
        TypeChar,

        /// <remarks/>
        TypeDate,

        /// <remarks/>
        TypeDateTime,

        /// <remarks/>
        TypeDecimal,

        /// <remarks/>
        TypeDouble,

        /// <remarks/>
        TypeDuration,

        /// <remarks/>
        TypeEntityHandle,

        /// <remarks/>
        TypeFloat,

        /// <remarks/>
        TypeGDay,

        /// <remarks/>
        TypeGMonth,

        /// <remarks/>
        TypeGMonthDay,

        /// <remarks/>
        TypeGYear,

        /// <remarks/>
        TypeGYearMonth,

        /// <remarks/>
        TypeGuid,

        /// <remarks/>
        TypeHexBinary,

        /// <remarks/>
        TypeInt,

        /// <remarks/>
        TypeInteger,

        /// <remarks/>
        TypeLanguage,

        /// <remarks/>
        TypeLocalizedText,

        /// <remarks/>
        TypeLong,

        /// <remarks/>
        TypeNamedValue,

        /// <remarks/>
        TypeNegativeInteger,

        /// <remarks/>
        TypeNonNegativeInteger,

        /// <remarks/>
        TypeNonPositiveInteger,

        /// <remarks/>
        TypeNormalizedString,

        /// <remarks/>
        TypePositiveInteger,

        /// <remarks/>
        TypeQName,

        /// <remarks/>
        TypeShort,

        /// <remarks/>
        TypeSourceHandle,

        /// <remarks/>
        TypeString,

        /// <remarks/>
        TypeTime,

        /// <remarks/>
        TypeToken,

        /// <remarks/>
        TypeUnsignedByte,

        /// <remarks/>
        TypeUnsignedInt,

        /// <remarks/>
        TypeUnsignedLong,

        /// <remarks/>
        TypeUnsignedShort,

        /// <remarks/>
        TypeValueArray,
    }
}
