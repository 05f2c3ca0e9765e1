namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts {
    
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Contract")]
    [System.Xml.Serialization.XmlRootAttribute("AutoCompleteType", Namespace="http://ArchestrAServices.Contract", IsNullable=false)]
    public enum AutoCompleteType {
        
        MxNoData,
        
        MxBoolean,
        
        MxInteger,
        
        MxFloat,
        
        MxDouble,
        
        MxString,
        
        MxTime,
        
        MxElapsedTime,
        
        MxReferenceType,
        
        MxStatusType,
        
        MxDataTypeEnum,
        
        MxSecurityClassificationEnum,
        
        MxDataQualityType,
        
        MxQualifiedEnum,
        
        MxQualifiedStruct,
        
        MxInternationalizedString,
        
        MxBigString,
        
        Method,
        
        Property,
        
        Field,
        
        Namespace,
        
        Struct,
        
        Class,
        
        Interface,
        
        Enumeration,
        
        EnumValue,
        
        KeyWord,
        
        Object,
        
        Rectangle,
        
        RoundedRectangle,
        
        Line,
        
        HvLine,
        
        Text,
        
        Ellipse,
        
        Curve,
        
        ClosedCurve,
        
        Button,
        
        Polygon,
        
        Polyline,
        
        Connect,
        
        Image,
        
        Embedded,
        
        SpreadSheet,
        
        TextBox,
        
        Arc,
        
        Pie,
        
        Chord,
        
        Circle,
        
        Status,
        
        RadioButtons,
        
        CheckBox,
        
        EditBox,
        
        ComboBox,
        
        Calendar,
        
        DateTimeBox,
        
        ListBox,
    }
}
