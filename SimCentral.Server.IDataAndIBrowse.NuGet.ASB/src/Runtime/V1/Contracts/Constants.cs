namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts
{
    // To maintain IDATA ASB binary compatibility, constant value of ContractRevision will never change
    public static class Constants
    {
        /// <summary>
        /// Fixed for binary compatibility, so other contract changes must not alter this value.
        /// </summary>
        public const int ContractRevision = 0x01;
    }
}
