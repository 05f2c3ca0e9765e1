namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common {
    
    
    /// <summary>
    /// Values are fixed on ushort; each array type is its scalar type plus 40, e.g. TypeInt32 4 and
    /// TypeInt32Array 44.
    /// </summary>
    public enum DataType : ushort {
        
        TypeByte = 0,
        
        TypeChar = 1,
        
        TypeInt16 = 2,
        
        TypeUInt16 = 3,
        
        TypeInt32 = 4,
        
        TypeUInt32 = 5,
        
        TypeInt64 = 6,
        
        TypeUInt64 = 7,
        
        TypeFloat = 8,
        
        TypeDouble = 9,
        
        TypeString = 10,
        
        TypeDateTime = 11,
        
        TypeDuration = 12,
        
        TypeGuid = 13,
        
        TypeByteString = 14,
        
        TypeLocaleID = 15,
        
        TypeLocalizedText = 16,
        
        TypeBool = 17,
        
        TypeSByte = 18,
        
        TypeErrorStatus = 19,
        
        /// <summary>
        /// No scalar takes 39, and array values stop at 58 before TypeEnumArray at 60.
        /// </summary>
        TypeEnum = 20,
        
        TypeByteArray = 40,
        
        TypeCharArray = 41,
        
        TypeInt16Array = 42,
        
        TypeUInt16Array = 43,
        
        TypeInt32Array = 44,
        
        TypeUInt32Array = 45,
        
        TypeInt64Array = 46,
        
        TypeUInt64Array = 47,
        
        TypeFloatArray = 48,
        
        TypeDoubleArray = 49,
        
        TypeStringArray = 50,
        
        TypeDateTimeArray = 51,
        
        TypeDurationArray = 52,
        
        TypeGuidArray = 53,
        
        TypeByteStringArray = 54,
        
        TypeLocaleIDArray = 55,
        
        TypeLocalizedTextArray = 56,
        
        TypeBoolArray = 57,
        
        TypeSByteArray = 58,
        
        TypeEnumArray = 60,
        
        /// <summary>
        /// 65535 is the largest ushort, so it can never clash with a real type.
        /// </summary>
        TypeUnknown = 65535,
    }
}
