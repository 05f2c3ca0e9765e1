namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts {
    
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false, Namespace="urn:data.asb.iom:3")]
    public enum ValueDataType {
        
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
        
        TypeEntityHandle,
        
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
        
        TypeLocalizedText,
        
        TypeLong,
        
        TypeNamedValue,
        
        TypeNegativeInteger,
        
        TypeNonNegativeInteger,
        
        TypeNonPositiveInteger,
        
        TypeNormalizedString,
        
        TypePositiveInteger,
        
        TypeQName,
        
        TypeShort,
        
        TypeSourceHandle,
        
        TypeString,
        
        TypeTime,
        
        TypeToken,
        
        TypeUnsignedByte,
        
        TypeUnsignedInt,
        
        TypeUnsignedLong,
        
        TypeUnsignedShort,
        
        TypeValueArray,
    }
}
