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
        
        // The reserved codes 21 to 39, and the node and reference types the variant readers name
        // (numbered from 100 here); the readers convert no value of these types.
        TypeInternal21 = 21,
        TypeInternal22 = 22,
        TypeInternal23 = 23,
        TypeInternal24 = 24,
        TypeInternal25 = 25,
        TypeInternal26 = 26,
        TypeInternal27 = 27,
        TypeInternal28 = 28,
        TypeInternal29 = 29,
        TypeInternal30 = 30,
        TypeInternal31 = 31,
        TypeInternal32 = 32,
        TypeInternal33 = 33,
        TypeInternal34 = 34,
        TypeInternal35 = 35,
        TypeInternal36 = 36,
        TypeInternal37 = 37,
        TypeInternal38 = 38,
        TypeInternal39 = 39,
        TypeLocalizedTextHandles = 100,
        TypeStatusGroup = 101,
        TypeBitSeries = 102,
        TypeIdNode = 103,
        TypeVariable = 104,
        TypeObject = 105,
        TypeDictionary = 106,
        TypeVariableType = 107,
        TypeObjectType = 108,
        TypeDataType = 109,
        TypeReferenceType = 110,
        TypeView = 111,
        TypeOrganizes = 112,
        TypeHasChild = 113,
        TypeHasEventSource = 114,
        TypeNotifier = 115,
        TypeAggregates = 116,
        TypeBaseObjectType = 117,
        TypeBaseVariableType = 118,
        TypeBaseDataType = 119,
        TypeBaseEventType = 120,
        TypeAnalogUnit = 121,
        TypeAnalogUnitRange = 122,
        TypeEUInformation = 123,
        TypeRange = 124,
        TypeModellingRule = 125,
        TypeModellingRuleMandatory = 126,
        TypeModellingRuleOptional = 127,
        
        // The type of the time a subscription state carries (SetSubscriptionState): an 8-byte
        // duration, which the server reads as an Int64.
        VariantTime = TypeDuration,
        
        /// <summary>
        /// 65535 is the largest ushort, so it can never clash with a real type.
        /// </summary>
        TypeUnknown = 65535,

        // The names the test API (049) reads values with: a parameter's value as it is stored, a
        // variable's (input or output) as a double, flags and counters.
        Parameter = TypeUnknown,
        InputOutput = TypeDouble,
        Bool = TypeBool,
        Int = TypeInt64,
    }
}
