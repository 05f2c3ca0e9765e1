using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities.DependencyContainer
{
    /// <summary>
    /// </summary>
    /// <remarks>initially intended for singleton use, which should remove most of the boilerplate</remarks>
    public interface IAddinsManager
    {
        /// <summary>
        /// Gets the addins.
        /// </summary>
        /// <remarks>underlying collection is concurrent</remarks>
        /// <value>
        /// The Addins collection.
        /// </value>
        IReadOnlyDictionary<String, IAddin> Addins { get; }

        /// <summary>
        /// Gets the extension folder.
        /// </summary>
        /// <value>
        /// The extension folder.
        /// </value>
        String ExtensionsFolder { get; }
    }
}
