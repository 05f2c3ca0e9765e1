using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    using System;
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [XmlType(Namespace = "urn:data.configuration.framework.asb.se:1")]
    [XmlRoot(Namespace = "urn:data.configuration.framework.asb.se:1", IsNullable = false)]
    public enum ConnectionRole
    {
        Service,

        Consumer,
    }
}
