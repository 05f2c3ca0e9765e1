namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [XmlTypeAttribute(Namespace = "urn:data.browse.asb.lorderel:2")]
    [XmlRootAttribute(Namespace = "urn:data.browse.asb.lorderel:2", IsNullable = false)]
    public enum IBrowseStatus
    {
        /// <remarks/>
        OK,

        /// <remarks/>
        IncorrectClientToken,

        /// <remarks/>
        ClientSessionNotCreated,

        /// <remarks/>
        InvalidUsernameOrPassword,

        /// <remarks/>
        InvalidUserCert,

        /// <remarks/>
        CannotFindGR,

        /// <remarks/>
        CatchedException,

        /// <remarks/>
        InvalidContinuationPoint,

        /// <remarks/>
        CannotGetResult,

        /// <remarks/>
        UnKnown,
    }
}
