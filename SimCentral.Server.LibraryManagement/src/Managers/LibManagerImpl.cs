/*
 * Exposes the static LibManager's fetch, create and update operations through ILibrarymanager,
 * exported as a shared MEF part.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.LibraryManagement.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.LibraryManagement.Managers
{
	[Export(typeof(ILibrarymanager))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class LibManagerImpl : ILibrarymanager
	{
		public ILibrary FetchLibrary(string name)
		{
			return LibManager.FetchLibrary(name);
		}

		public ILibrary CreateLibrary(int sessionId, string name)
		{
			// Only the Library from the creation result is returned to callers.
			return LibManager.CreateLibrary(sessionId, name).Library;
		}

		public void UpdateLibrary(int sessionId, UnitOfWorkMsg work)
		{
			LibManager.UpdateLibrary(sessionId, work);
		}
	}
}
