/*
 * Subscribes and unsubscribes the bank monitor of a component bank repository through the generic
 * monitoring calls. Setup and unsubscribe name the same monitor, so calling them with the same
 * repository pairs them up.
 */
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using Ixvoto.Utilities.IBrowse;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class LibraryComponentBankRepositoryExtensions
    {
        public static void SetupMonitorForDatabanks(this IMonitoringService monitoringService, ILibraryComponentBankRepository libraryComponentBankRepository)
        {
            monitoringService.GenericSetupMonitorForObject(libraryComponentBankRepository, IBrowseMonitors.PhysicalPropRepositoryBanks);
        }

        public static void UnsubscribeMonitorForDatabanks(this IMonitoringService monitoringService, ILibraryComponentBankRepository libraryComponentBankRepository)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(libraryComponentBankRepository, IBrowseMonitors.PhysicalPropRepositoryBanks);
        }
    }
}
