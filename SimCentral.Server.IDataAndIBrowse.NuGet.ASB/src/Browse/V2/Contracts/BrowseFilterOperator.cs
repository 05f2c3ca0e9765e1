namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [XmlTypeAttribute(Namespace = "urn:data.browse.asb.lorderel:2")]
    public enum BrowseFilterOperator
    {
        /// <remarks/>
        Equal,

        /// <remarks/>
        NotEqual,

        /// <remarks/>
        LessThan,

        /// <remarks/>
        LessThanOrEqual,

        /// <remarks/>
        GreaterThan,

        /// <remarks/>
        GreaterThanOrEqual,

        /// <remarks/>
        Like,

        /// <remarks/>
        NotLike,

        /// <remarks/>
        Between,

        /// <remarks/>
        NotBetween,

        /// <remarks/>
        In,

        /// <remarks/>
        NotIn,

        /// <remarks/>
        Match,
    }
}
