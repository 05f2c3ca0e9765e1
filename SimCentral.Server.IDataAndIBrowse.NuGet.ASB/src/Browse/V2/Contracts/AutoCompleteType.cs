namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [XmlTypeAttribute(Namespace = "urn:data.browse.asb.lorderel:2")]
    public enum AutoCompleteType
    {
        /// <remarks/>
        MxNoData,

        /// <remarks/>
        MxBoolean,

        /// <remarks/>
        MxInteger,

        /// <remarks/>
        MxFloat,

        /// <remarks/>
        MxDouble,

        /// <remarks/>
        MxString,

        /// <remarks/>
        MxTime,

        /// <remarks/>
        MxElapsedTime,

        /// <remarks/>
        MxReferenceType,

        /// <remarks/>
        MxStatusType,

        /// <remarks/>
        MxDataTypeEnum,

        /// <remarks/>
        MxSecurityClassificationEnum,

        /// <remarks/>
        MxDataQualityType,

        /// <remarks/>
        MxQualifiedEnum,

        /// <remarks/>
        MxQualifiedStruct,

        /// <remarks/>
        MxInternationalizedString,

        /// <remarks/>
        MxBigString,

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
