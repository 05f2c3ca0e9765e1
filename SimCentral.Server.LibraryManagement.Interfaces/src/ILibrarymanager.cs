using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Interface to LibraryManager.
    /// </summary>
    public interface ILibrarymanager
    {
        /// <summary>
        /// Fetches the library.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>ILibrary.</returns>
        ILibrary FetchLibrary(string name);

        /// <summary>
        /// Creates a named library within the session.
        /// </summary>
        ILibrary CreateLibrary(int sessionId, string name);

        /// <summary>
        /// Applies a unit of work to the session's library.
        /// </summary>
        void UpdateLibrary(int sessionId, UnitOfWorkMsg work);
    }
}
