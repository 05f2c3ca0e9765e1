using JetBrains.Annotations;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Interface for Help container objects.
    /// </summary>
    public interface IHelpContainer
    {
        /// <summary>
        /// Gets the help instance.
        /// </summary>
        [CanBeNull]
        IHelp HelpInstance { get; }

        /// <summary>
        /// Gets a value indicating whether [help exists].
        /// </summary>
        bool HelpExists { get; }
    }
}
