using System.Collections.Generic;
using JetBrains.Annotations;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Interface for Help objects that hold help data for an object.
    /// </summary>
    public interface IHelp
    {
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        [NotNull]
        string Content { get; set; }
        /// <summary>
        /// Gets or sets the content bytes.
        /// </summary>
        /// <value>
        /// The content bytes.
        /// </value>
        [NotNull]
        IEnumerable<byte> ContentBytes { get; set;}
    }
}
