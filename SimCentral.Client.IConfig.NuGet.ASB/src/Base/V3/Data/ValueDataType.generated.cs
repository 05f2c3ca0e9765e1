namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml;
    using System.Xml.Serialization;
    using Enum=System.Enum;
    
    
    /// <summary>
    /// Specifies the underlying value data type of a value for a particular attribute, where a value data type specifies what type of value a particular attribute has, which is used for binding to a data source.
    /// </summary>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="urn:data.asb.iom:3", IncludeInSchema=false)]
    public enum ValueDataType {
        
        /// <summary>
        /// TypeAnyUri
        /// </summary>
        TypeAnyUri,
        
        /// <summary>
        /// TypeBase64Binary
        /// </summary>
        TypeBase64Binary,
        
        /// <summary>
        /// TypeBoolean
        /// </summary>
        TypeBoolean,
        
        /// <summary>
        /// TypeByte
        /// </summary>
        TypeByte,
        
        /// <summary>
        /// TypeChar
        /// </summary>
        TypeChar,
        
        /// <summary>
        /// TypeDate
        /// </summary>
        TypeDate,
        
        /// <summary>
        /// TypeDateTime
        /// </summary>
        TypeDateTime,
        
        /// <summary>
        /// TypeDecimal
        /// </summary>
        TypeDecimal,
        
        /// <summary>
        /// TypeDouble
        /// </summary>
        TypeDouble,
        
        /// <summary>
        /// TypeDuration
        /// </summary>
        TypeDuration,
        
        /// <summary>
        /// TypeEntityHandle
        /// </summary>
        TypeEntityHandle,
        
        /// <summary>
        /// TypeFloat
        /// </summary>
        TypeFloat,
        
        /// <summary>
        /// TypeGDay
        /// </summary>
        TypeGDay,
        
        /// <summary>
        /// TypeGMonth
        /// </summary>
        TypeGMonth,
        
        /// <summary>
        /// TypeGMonthDay
        /// </summary>
        TypeGMonthDay,
        
        /// <summary>
        /// TypeGYear
        /// </summary>
        TypeGYear,
        
        /// <summary>
        /// TypeGYearMonth
        /// </summary>
        TypeGYearMonth,
        
        /// <summary>
        /// TypeGuid
        /// </summary>
        TypeGuid,
        
        /// <summary>
        /// TypeHexBinary
        /// </summary>
        TypeHexBinary,
        
        /// <summary>
        /// TypeInt
        /// </summary>
        TypeInt,
        
        /// <summary>
        /// TypeInteger
        /// </summary>
        TypeInteger,
        
        /// <summary>
        /// TypeLanguage
        /// </summary>
        TypeLanguage,
        
        /// <summary>
        /// TypeLocalizedText
        /// </summary>
        TypeLocalizedText,
        
        /// <summary>
        /// TypeLong
        /// </summary>
        TypeLong,
        
        /// <summary>
        /// TypeNamedValue
        /// </summary>
        TypeNamedValue,
        
        /// <summary>
        /// TypeNegativeInteger
        /// </summary>
        TypeNegativeInteger,
        
        /// <summary>
        /// TypeNonNegativeInteger
        /// </summary>
        TypeNonNegativeInteger,
        
        /// <summary>
        /// TypeNonPositiveInteger
        /// </summary>
        TypeNonPositiveInteger,
        
        /// <summary>
        /// TypeNormalizedString
        /// </summary>
        TypeNormalizedString,
        
        /// <summary>
        /// TypePositiveInteger
        /// </summary>
        TypePositiveInteger,
        
        /// <summary>
        /// TypeQName
        /// </summary>
        TypeQName,
        
        /// <summary>
        /// TypeShort
        /// </summary>
        TypeShort,
        
        /// <summary>
        /// TypeSourceHandle
        /// </summary>
        TypeSourceHandle,
        
        /// <summary>
        /// TypeString
        /// </summary>
        TypeString,
        
        /// <summary>
        /// TypeTime
        /// </summary>
        TypeTime,
        
        /// <summary>
        /// TypeToken
        /// </summary>
        TypeToken,
        
        /// <summary>
        /// TypeUnsignedByte
        /// </summary>
        TypeUnsignedByte,
        
        /// <summary>
        /// TypeUnsignedInt
        /// </summary>
        TypeUnsignedInt,
        
        /// <summary>
        /// TypeUnsignedLong
        /// </summary>
        TypeUnsignedLong,
        
        /// <summary>
        /// TypeUnsignedShort
        /// </summary>
        TypeUnsignedShort,
        
        /// <summary>
        /// TypeValueArray
        /// </summary>
        TypeValueArray,
    }
}
