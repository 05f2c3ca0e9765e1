/*
 * Read-only lookup of sim objects grouped into lists under names, reachable by name or by
 * position; enumerating it yields single objects, while GetListEnumerator yields whole lists.
 */
using SimCentral.Server.Shared;
using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    public interface IReadOnlySimObjectListDictionary<T> : IEnumerable<T> where T : ISimObject
    {
        IEnumerable<string> Names { get; }

        List<T> this[string name] { get; }

        /// <summary>
        /// The position comes back as a short, while the positional indexer takes an int.
        /// </summary>
        short IndexOf(string name);

        List<T> this[int index] { get; }

        bool Any();
        IEnumerator<List<T>> GetListEnumerator();
        bool Contains(string name);
        bool Contains(string name, string conditionName);
        int Count();
        List<T> First();
        /// <summary>
        /// TryGetSimObjects hands back the whole list for a name, whereas TryGetSimObject hands
        /// back a single object.
        /// </summary>
        bool TryGetSimObjects(string name, out List<T> simObjects);
        bool TryGetSimObject(string name, out T simObject);
    }
}
