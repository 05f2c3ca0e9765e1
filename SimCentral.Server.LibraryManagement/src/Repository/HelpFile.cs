using System.Collections.Concurrent;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Helps;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Repository
{
    /// <summary>
    /// The help of a library or of one of its models (LoadHelpCmd, SaveHelpCmd).
    /// </summary>
    public interface IHelpFile
    {
        IHelp Load(string libraryName, string modelName, Library library);

        int Save(int sessionId, string libraryName, string modelName, int version, IEnumerable<byte> content, UnitOfWorkMsg work, Library library);
    }

    /// <summary>
    /// The versions of the help saved in this process, per library and model.
    /// </summary>
    public class HelpRepository
    {
        private static readonly ConcurrentDictionary<string, int> Versions = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// The version a save of the given version makes: one past the newer of it and the last saved.
        /// </summary>
        public int NextVersion(string libraryName, string modelName, int version)
        {
            return Versions.AddOrUpdate(libraryName + "|" + modelName, version + 1, (key, saved) => System.Math.Max(saved, version) + 1);
        }
    }

    /// <summary>
    /// Reads and writes the help that a library keeps for itself (blank model name) or for a model.
    /// </summary>
    public class HelpFile : IHelpFile
    {
        private readonly HelpRepository repository;

        public HelpFile(HelpRepository repository)
        {
            this.repository = repository;
        }

        public IHelp Load(string libraryName, string modelName, Library library)
        {
            return HelpUtilities.LoadHelpFromContainer(HelpUtilities.GetHelpContainerObject(libraryName, modelName, library));
        }

        public int Save(int sessionId, string libraryName, string modelName, int version, IEnumerable<byte> content, UnitOfWorkMsg work, Library library)
        {
            var container = HelpUtilities.GetHelpContainerObject(libraryName, modelName, library);
            HelpUtilities.UpdateHelpContent(sessionId, content, work, HelpUtilities.LoadHelpFromContainer(container), library);
            return repository.NextVersion(libraryName, modelName, version);
        }
    }
}
