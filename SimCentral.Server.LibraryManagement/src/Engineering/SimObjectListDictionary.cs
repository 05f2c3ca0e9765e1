/*
 * Keeps sim objects grouped by name, using two views that share the same list objects. Dictionary
 * maps a name to its list. List holds those lists in the order the names were first added, so
 * every add or remove has to update both. Name lookups go through Dictionary, while index lookups,
 * enumeration and object-id searches walk List, flattening the per-name lists where single objects
 * are wanted. For example, adding "P" a, then "T" b, then "P" c gives List [[a, c], [b]].
 * AllValues is then a, c, b and Count() is 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// A dictionary of sim objects by name (ignoring case) where one name may hold several
    /// objects, such as the variable templates of one name under different conditions. Names keep
    /// the order they were first added in; the objects of one name keep theirs.
    /// </summary>
    /// <typeparam name="T">The kind of sim object held.</typeparam>
    public class SimObjectListDictionary<T> : SimObjectDictionaryBase<T, List<T>>, IReadOnlySimObjectListDictionary<T>
        where T : ISimObject
    {
        /// <summary>
        /// Returns the live list, so any change a caller makes to it changes this dictionary
        /// without going through Add or Remove.
        /// </summary>
        public List<T> this[string name] => Dictionary[name];

        public List<T> this[int index] => List[index];

        /// <summary>
        /// Every object held, names in order.
        /// </summary>
        public List<T> AllValues => List.SelectMany(l => l).ToList();

        /// <summary>
        /// The outer list is new on each call, but the inner lists are the live ones held by
        /// Dictionary.
        /// </summary>
        public List<List<T>> Values => List.ToList();

        /// <summary>
        /// Returns the name's position in List, or -1. It matches against the Name of each list's
        /// first object, ignoring case, rather than the key the list was added under. It needs
        /// every list to hold at least one object, which Add and Remove(name, objectId) ensure.
        /// </summary>
        public short IndexOf(string name)
        {
            for (short i = 0; i < List.Count; i++)
            {
                if (string.Equals(List[i][0].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        public IEnumerator<List<T>> GetListEnumerator() => List.GetEnumerator();

        public bool Contains(string name, string conditionName)
        {
            // A null condition name on either side counts as empty, so a null argument matches an
            // object that has no condition.
            return Dictionary.TryGetValue(name, out var list) &&
                   list.Any(o => string.Equals(o.ConditionName ?? string.Empty, conditionName ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Checks every object under every name, so the cost grows with the total number of
        /// objects.
        /// </summary>
        public bool Contains(long objectId) => List.Any(l => l.Any(o => o.ObjectId == objectId));

        /// <summary>
        /// Counts names, not objects; AllValues.Count gives the number of objects.
        /// </summary>
        public int Count() => Dictionary.Count;

        public List<T> First() => List.First();

        /// <summary>
        /// Throws when no object has that id; callers that cannot be sure should use
        /// Contains(objectId) or the TryGetSimObject overload with a name.
        /// </summary>
        public T GetSimObject(long objectId) => List.SelectMany(l => l).First(o => o.ObjectId == objectId);

        public bool TryGetSimObjects(string name, out List<T> simObjects)
        {
            return Dictionary.TryGetValue(name, out simObjects);
        }

        /// <summary>
        /// The first object of that name.
        /// </summary>
        public bool TryGetSimObject(string name, out T simObject)
        {
            if (Dictionary.TryGetValue(name, out var list) && list.Count > 0)
            {
                simObject = list[0];
                return true;
            }

            simObject = default;
            return false;
        }

        public bool TryGetSimObject(string name, long objectId, out T simObject)
        {
            simObject = default;
            if (!Dictionary.TryGetValue(name, out var list))
            {
                return false;
            }

            var index = list.FindIndex(o => o.ObjectId == objectId);
            if (index < 0)
            {
                return false;
            }

            simObject = list[index];
            return true;
        }

        /// <summary>
        /// The cast throws when the object is not a T.
        /// </summary>
        public override void Add(string name, ISimObject simObject)
        {
            Add(name, (T)simObject);
        }

        public void Add(string name, T simObject)
        {
            // A known name appends to its existing list, and the name's position in List stays
            // where it was. A new name gets a one-object list placed at the end of List.
            if (Dictionary.TryGetValue(name, out var list))
            {
                list.Add(simObject);
            }
            else
            {
                list = new List<T> { simObject };
                Dictionary.Add(name, list);
                List.Add(list);
            }
        }

        /// <summary>
        /// Drops the name with all of its objects; List.Remove finds the list by reference.
        /// </summary>
        public override void Remove(string name)
        {
            if (Dictionary.TryGetValue(name, out var list))
            {
                Dictionary.Remove(name);
                List.Remove(list);
            }
        }

        public override void Remove(string name, long objectId)
        {
            if (!Dictionary.TryGetValue(name, out var list))
            {
                return;
            }

            // Removes every object with that id. If the list is left empty, the name is dropped
            // too, so no empty list remains for IndexOf or First to trip on.
            list.RemoveAll(o => o.ObjectId == objectId);
            if (list.Count == 0)
            {
                Remove(name);
            }
        }

        /// <summary>
        /// Enumerates a snapshot made by ToList, so callers may Add or Remove while looping.
        /// </summary>
        public override IEnumerator<T> GetEnumerator() => List.SelectMany(l => l).ToList().GetEnumerator();

        protected override IEnumerator GetObjectEnumerator() => GetEnumerator();
    }
}
