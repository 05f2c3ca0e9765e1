using JetBrains.Annotations;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Interface for equation and variable groups
    /// </summary>
    public interface IGroup : ISimObject
    {
        /// <summary>
        /// True when the group starts expanded in the UI.
        /// </summary>
        bool IsExpandedByDefault { get; }
    }
}
