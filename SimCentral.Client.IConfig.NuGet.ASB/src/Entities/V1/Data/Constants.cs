/*
 * Holds the revision number of the entities data contracts.
 */
namespace SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data
{
    public static class Constants
    {
        public const int ContractRevision = 1;
    }
}
