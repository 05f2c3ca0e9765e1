#pragma warning disable 1591

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=false)]
    public enum AutoCompleteType {
        
        /// <remarks/>
        NoData,
        
        /// <remarks/>
        Boolean,
        
        /// <remarks/>
        Integer,
        
        /// <remarks/>
        Float,
        
        /// <remarks/>
        Double,
        
        /// <remarks/>
        String,
        
        /// <remarks/>
        Time,
        
        /// <remarks/>
        ElapsedTime,
        
        /// <remarks/>
        ReferenceType,
        
        /// <remarks/>
        StatusType,
        
        /// <remarks/>
        DataTypeEnum,
        
        /// <remarks/>
        SecurityClassificationEnum,
        
        /// <remarks/>
        DataQualityType,
        
        /// <remarks/>
        QualifiedEnum,
        
        /// <remarks/>
        QualifiedStruct,
        
        /// <remarks/>
        InternationalizedString,
        
        /// <remarks/>
        BigString,
        
        /// <remarks/>
        Method,
        
        /// <remarks/>
        Property,
        
        /// <remarks/>
        Field,
        
        /// <remarks/>
        Namespace,
        
        /// <remarks/>
        Struct,
        
        /// <remarks/>
        Class,
        
        /// <remarks/>
        Interface,
        
        /// <remarks/>
        Enumeration,
        
        /// <remarks/>
        EnumValue,
        
        /// <remarks/>
        KeyWord,
        
        /// <remarks/>
        Object,
        
        /// <remarks/>
        Rectangle,
        
        /// <remarks/>
        RoundedRectangle,
        
        /// <remarks/>
        Line,
        
        /// <remarks/>
        HvLine,
        
        /// <remarks/>
        Text,
        
        /// <remarks/>
        Ellipse,
        
        /// <remarks/>
        Curve,
        
        /// <remarks/>
        ClosedCurve,
        
        /// <remarks/>
        Button,
        
        /// <remarks/>
        Polygon,
        
        /// <remarks/>
        Polyline,
        
        /// <remarks/>
        Connect,
        
        /// <remarks/>
        Image,
        
        /// <remarks/>
        Embedded,
        
        /// <remarks/>
        SpreadSheet,
        
        /// <remarks/>
        TextBox,
        
        /// <remarks/>
        Arc,
        
        /// <remarks/>
        Pie,
        
        /// <remarks/>
        Chord,
        
        /// <remarks/>
        Circle,
        
        /// <remarks/>
        Status,
        
        /// <remarks/>
        RadioButtons,
        
        /// <remarks/>
        CheckBox,
        
        /// <remarks/>
        EditBox,
        
        /// <remarks/>
        ComboBox,
        
        /// <remarks/>
        Calendar,
        
        /// <remarks/>
        DateTimeBox,
        
        /// <remarks/>
        ListBox,
    }
}

#pragma warning restore 1591
