namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts
{
    /// <summary>
    /// Definition of all static constants used in the application
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Revision of the IBrowseHierarchies contract.
        /// </summary>
        public const int ContractRevision = 1;
    }
}
