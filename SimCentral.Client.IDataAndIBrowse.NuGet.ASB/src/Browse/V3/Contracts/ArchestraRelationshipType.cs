namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts
{
	[System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:data.browse.asb.iom:3", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
	public enum ArchestraRelationshipType
    {
		Hierarchical,
		Network,
        /// <remarks>
        /// This value is not acceptable to any interface method and will subsequently result in an ArgumentOutOfRangeException, RpcInvalidArgument, or InvalidEnumArgumentException.
        /// </remarks>
 		Unknown
	}
}
