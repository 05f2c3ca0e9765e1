/*
 * Starts browse monitoring of databanks. SetupMonitor watches the "DatabankList" entry with no
 * item name, and SetupIBrowseForDatabank watches one databank's "DatabankInfo" under its name.
 * Both ignore the repository argument and hand the browse handle from GetIBrowse straight to
 * SetupRepositoryMonitor. UnregisterMonitor has an empty body.
 */
using System.ComponentModel.Composition;

using Ixvoto.Utilities.IBrowse;

using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
	[ExportBrowseMonitorCollection(typeof(ILibraryComponentBankRepository))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class BrowseDatabankAttributes :
		IBrowseDatabankAttributes
	{
		public void SetupMonitor(ILibraryComponentBankRepository libraryComponentBankRepository,
			IBrowseMonitors type)
		{
			var monitor = BrowseRepositoryAttributes.GetIBrowse("Databank", "DatabankList", "");
			BrowseRepositoryAttributes.SetupRepositoryMonitor(monitor);
		}
		public void UnregisterMonitor(ILibraryComponentBankRepository libraryComponentBankRepository,
			IBrowseMonitors type)
		{
		}

		public static void SetupIBrowseForDatabank(ILibraryComponentBankRepository libraryComponentBankRepository,
			string databankName)
		{
			var monitor = BrowseRepositoryAttributes.GetIBrowse("Databank", "DatabankInfo", databankName);
			BrowseRepositoryAttributes.SetupRepositoryMonitor(monitor);
		}
	}
}
