using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data
{
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [XmlType(Namespace = "urn:data.entities.asb.iom:1")]
    [XmlRoot(Namespace = "urn:data.entities.asb.iom:1", IsNullable = false)]
    public enum CascadeBehavior : int
    {
        None,

        Mutual,

        LeftToRight,

        RightToLeft,
    }
}
