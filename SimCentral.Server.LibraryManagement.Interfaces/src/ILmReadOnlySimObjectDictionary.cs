using System.Collections;
using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Read-Only view on LmOwnedSimObjectDictionary
    /// </summary>
    public interface ILmReadOnlySimObjectDictionary<T> : IEnumerable<T>, ICollection where T : ISimObject
    {
        /// <summary>
        /// Gets an enumerable over the object names.
        /// </summary>
        /// <value>The object names in this dictionary.</value>
        /// <remarks>
        /// </remarks>
        IEnumerable<string> Names { get; }

        /// <summary>
        /// Gets the <see cref="T"/> with the specified name.
        /// </summary>
        /// <value>The <see cref="T"/>.</value>
        T this[string name] { get; }

        /// <summary>
        /// Checks if the collection contains any elements.
        /// </summary>
        /// <returns><c>true</c> if [contains] [the specified name]; otherwise, <c>false</c>.</returns>
        bool Any();

        /// <summary>
        /// Determines whether [contains] [the specified name].
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns><c>true</c> if [contains] [the specified name]; otherwise, <c>false</c>.</returns>
        bool Contains(string name);

        /// <summary>
        /// Gets the first object or null.
        /// </summary>
        /// <returns>T.</returns>
        T First();

        /// <summary>
        /// Tries to get the object identified by its name
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The simulation object.</param>
        /// <returns><c>true</c> if found; Otherwise <c>false</c>.</returns>
        bool TryGetSimObject(string name, out T simObject);

        /// <summary>
        /// Position of the object, or the object at a position; list order matches LmSimObjectList.
        /// </summary>
        short IndexOf(T simObject);
        T this[int index] { get; }
        IReadOnlyList<T> LmSimObjectList { get; }
    }
}
