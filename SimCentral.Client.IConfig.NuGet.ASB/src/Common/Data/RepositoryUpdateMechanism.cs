namespace SimCentral.Client.IConfig.NuGet.ASB.Common.Data
{
    /// <summary>
    /// Specifies the update mechanism used when updating an repository type.
    /// </summary>
    public enum RepositoryUpdateMechanism
    {
        /// <summary>
        /// Indicates that a complete replacement of the existing entity is to be performed - all properties, associations and child elements are updated.
        /// </summary>
        Replace,

        /// <summary>
        /// Indicates that a partial update of the existing entity is requested - only properties that are indicated via the Modified flag being true are updated.
        /// </summary>
        Patch,
    }
}
