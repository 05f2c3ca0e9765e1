/*
 * Groups the names of the public, readable and writable, non-indexed instance properties of T by
 * kind, so that a subclass supplies only its name, item type and graphics. The property list is
 * built once for each T, and each Get call filters it through Names. GetJson returns the object
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Entities
{
    /// <summary>
    /// Definition and serializer of an entity of type <typeparamref name="T"/>: its settable public properties,
    /// sorted by kind, are the entity's properties, and the object itself is its JSON.
    /// </summary>
    public abstract class GenericEntityDefinition<T> : IEntityDefinition, IEntitySerializer
        where T : ISimObject
    {
        /// <summary>
        /// Static in a generic class, so each T gets its own list. Indexers are dropped because
        /// they have no single value to name.
        /// </summary>
        private static readonly PropertyInfo[] Properties =
            typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                     .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                     .ToArray();

        public abstract string Name { get; }

        public abstract SimObject.ItemTypes RelatedType { get; }

        public abstract GraphicalObjectDefinition GraphicalObjectDefinition { get; }

        public virtual IReadOnlyCollection<string> GetStringAndEnumProperties() => Names(t => t == typeof(string) || t.IsEnum);

        public virtual IReadOnlyCollection<string> GetIntProperties() => Names(t => t == typeof(int));

        public virtual IReadOnlyCollection<string> GetBoolProperties() => Names(t => t == typeof(bool));

        public virtual IReadOnlyCollection<string> GetDoubleProperties() => Names(t => t == typeof(double));

        public virtual IReadOnlyCollection<string> GetLongProperties() => Names(t => t == typeof(long));

        public virtual IReadOnlyCollection<string> GetDictionaryProperties() => Names(t => typeof(IDictionary).IsAssignableFrom(t));

        /// <summary>
        /// Strings and dictionaries are also IEnumerable, so both are excluded here. For example, a
        /// List&lt;int&gt; property lands in this group.
        /// </summary>
        public virtual IReadOnlyCollection<string> GetArrayObjectProperties() =>
            Names(t => t != typeof(string) && !typeof(IDictionary).IsAssignableFrom(t) && typeof(IEnumerable).IsAssignableFrom(t));

        /// <summary>
        /// A struct such as DateTime matches none of the groups.
        /// </summary>
        public virtual IReadOnlyCollection<string> GetObjectProperties() =>
            Names(t => !t.IsValueType && t != typeof(string) && !typeof(IEnumerable).IsAssignableFrom(t));

        public virtual object GetJson([NotNull] ISimObject simObject) => simObject;

        private static IReadOnlyCollection<string> Names(Func<Type, bool> kind)
        {
            // Nullable types are unwrapped first, so an int? property is listed with the int
            // properties.
            var names = Properties.Where(p => kind(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType)).Select(p => p.Name).ToList();
            // An empty group is returned as null, the same value hand-written definitions give for
            // kinds they lack.
            return names.Count == 0 ? null : names;
        }
    }
}
