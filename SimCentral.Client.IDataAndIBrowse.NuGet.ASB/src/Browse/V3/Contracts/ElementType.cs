namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts
{
	[System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:data.browse.asb.iom:3", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
	public enum ElementType
    {
		Entity,
		Facet,
		Method,
		Attribute
	}
}
