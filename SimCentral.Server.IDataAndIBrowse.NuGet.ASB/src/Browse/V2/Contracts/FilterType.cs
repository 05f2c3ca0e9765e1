namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [XmlTypeAttribute(Namespace = "urn:data.browse.asb.lorderel:2")]
    public enum FilterType
    {
        /// <remarks/>
        Entity,

        /// <remarks/>
        Attribute,
    }
}
