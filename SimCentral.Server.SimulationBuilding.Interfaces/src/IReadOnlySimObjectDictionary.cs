/*
 * Read-only collection of sim objects that can be reached by name or by position; the type is
 * marked obsolete.
 */
using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   [System.Obsolete("IReadOnlySimObjectDictionary should have a reduce usage. Ignore or remove usage after discussion with performance tech leads.")]
   public interface IReadOnlySimObjectDictionary<T> : IEnumerable<T>, IReadOnlyCollection<T>
      where T : ISimObject
   {
      T this[string name] { get; }
      T this[int index] { get; }

      bool Any();

      bool Contains(string name);

      T First();

      /// <summary>
      /// Looks up by name, returning a bool and passing the object back through the out parameter.
      /// </summary>
      bool TryGetSimObject(string name, out T simObject);
   }
}
