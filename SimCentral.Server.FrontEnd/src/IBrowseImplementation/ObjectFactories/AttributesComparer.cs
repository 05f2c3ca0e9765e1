/*
 * Computes which serialized properties of a simulation object changed between a current and a
 * reference snapshot. CreateDiffEntity parses the first value of each EntityInfo into a JObject,
 * reads the item type and hands both objects to the subclass's CreateDiffObjects. Subclasses fill
 * the per-type maps with the property names to compare and call AddAttributesUpdatedIfAny, which
 * runs one comparison per map. Every comparer writes the current value under the property key, and
 * only when the key exists in both snapshots and the values differ. A null result from
 * CreateDiffObjects means no diff entity is produced.
 */
using Ixvoto.Math;
using Newtonsoft.Json.Linq;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    /// <summary>
    /// Subclasses decide what goes into the diff; this class supplies parsing, the typed comparers
    /// and the wrapping into an EntityInfo.
    /// </summary>
    public abstract class AttributesComparer
    {
        /// <summary>
        /// Each map goes from an item type to the property names compared with that map's
        /// comparison; lookups use the default string comparer, so the item type must match
        /// exactly, case included.
        /// </summary>
        protected readonly Dictionary<string, IReadOnlyCollection<string>> itemStringPropertiesMap =
           new Dictionary<string, IReadOnlyCollection<string>>();
        protected readonly Dictionary<string, IReadOnlyCollection<string>> itemBoolPropertiesMap =
            new Dictionary<string, IReadOnlyCollection<string>>();
        protected readonly Dictionary<string, IReadOnlyCollection<string>> itemIntPropertiesMap =
            new Dictionary<string, IReadOnlyCollection<string>>();
        protected readonly Dictionary<string, IReadOnlyCollection<string>> itemLongPropertiesMap =
           new Dictionary<string, IReadOnlyCollection<string>>();
        protected readonly Dictionary<string, IReadOnlyCollection<string>> itemDoublePropertiesMap =
           new Dictionary<string, IReadOnlyCollection<string>>();
        protected readonly Dictionary<string, IReadOnlyCollection<string>> itemObjectPropertiesMap =
          new Dictionary<string, IReadOnlyCollection<string>>();
        protected readonly Dictionary<string, IReadOnlyCollection<string>> itemObjectArrayPropertiesMap =
           new Dictionary<string, IReadOnlyCollection<string>>();
        protected readonly Dictionary<string, IReadOnlyCollection<string>> itemDictionaryPropertiesMap =
            new Dictionary<string, IReadOnlyCollection<string>>();
        protected readonly ICollection<string> graphicalContainerList = new HashSet<string>();
        protected readonly ICollection<string> graphicalObjectList = new HashSet<string>();

        /// <summary>
        /// Compares token trees structurally, so two separately parsed but identical arrays count
        /// as equal.
        /// </summary>
        private static readonly JTokenEqualityComparer jTokenEqualityComparer = new JTokenEqualityComparer();

        /// <summary>
        /// current is never null here; reference is null when the reference snapshot's string is
        /// empty. Return null when nothing differs.
        /// </summary>
        public abstract object CreateDiffObjects(string itemType, JObject current, JObject reference);

        /// <summary>
        /// The result reuses the current entity's UniqueKey and holds the diff serialized as a
        /// single string value; it is null when the current snapshot is empty or the subclass
        /// reports no differences.
        /// </summary>
        public EntityInfo CreateDiffEntity(EntityInfo currentEntity, EntityInfo referenceEntity)
        {
            EntityInfo diffEntity = null;
            var diffObject = Compare(currentEntity, referenceEntity);
            if (diffObject != null)
            {
                diffEntity = new EntityInfo
                {
                    UniqueKey = currentEntity.UniqueKey,
                    ValueCollection = AttributesObjectFactoryBase.GetAttributesFromDiffObject(diffObject)
                };
            }
            return diffEntity;
        }

        /// <summary>
        /// The string comparer adds a key only if it is absent, while the others overwrite through
        /// the indexer, so a property listed in several maps ends up with the value from the last
        /// comparer that finds a difference.
        /// </summary>
        protected void AddAttributesUpdatedIfAny(string itemType, JObject current, JObject reference,
            IDictionary<string, object> diffObjectDictionary)
        {
            CompareAndAddStringProperties(itemType, current, reference, diffObjectDictionary);
            CompareAndAddBoolProperties(itemType, current, reference, diffObjectDictionary);
            CompareAndAddLongProperties(itemType, current, reference, diffObjectDictionary);
            CompareAndAddIntProperties(itemType, current, reference, diffObjectDictionary);
            CompareAndAddDoubleProperties(itemType, current, reference, diffObjectDictionary);
            CompareAndAddObjectProperties(itemType, current, reference, diffObjectDictionary);
            CompareAndAddObjectArrayProperties(itemType, current, reference, diffObjectDictionary);
            CompareAndAddDictionaryProperties(itemType, current, reference, diffObjectDictionary);
        }

        /// <summary>
        /// Item types absent from a map are skipped without error; the same pattern holds for every
        /// typed group below.
        /// </summary>
        private void CompareAndAddDictionaryProperties(string itemType, JObject current,
            JObject reference, IDictionary<string, object> diffObjectDictionary)
        {
            if (itemDictionaryPropertiesMap.TryGetValue(itemType, out var itemPropertyList))
            {
                foreach (var key in itemPropertyList)
                {
                    CompareAndAddDictionaryProperty(key, current, reference, diffObjectDictionary);
                }
            }
        }

        private void CompareAndAddObjectArrayProperties(string itemType, JObject current,
            JObject reference, IDictionary<string, object> diffObjectDictionary)
        {
            if (itemObjectArrayPropertiesMap.TryGetValue(itemType, out var itemPropertyList))
            {
                foreach (var key in itemPropertyList)
                {
                    CompareAndAddObjectArrayProperty(key, current, reference, diffObjectDictionary);
                }
            }
        }

        private void CompareAndAddObjectProperties(string itemType, JObject current,
            JObject reference, IDictionary<string, object> diffObjectDictionary)
        {
            if (itemObjectPropertiesMap.TryGetValue(itemType, out var itemPropertyList))
            {
                foreach (var key in itemPropertyList)
                {
                    CompareAndAddObjectProperty(key, current, reference, diffObjectDictionary);
                }
            }
        }

        private void CompareAndAddDoubleProperties(string itemType, JObject current,
            JObject reference, IDictionary<string, object> diffObjectDictionary)
        {
            if (itemDoublePropertiesMap.TryGetValue(itemType, out var itemPropertyList))
            {
                foreach (var key in itemPropertyList)
                {
                    CompareAndAddProperty<double>(key, current, reference, diffObjectDictionary);
                }
            }
        }

        private void CompareAndAddIntProperties(string itemType, JObject current,
            JObject reference, IDictionary<string, object> diffObjectDictionary)
        {
            if (itemIntPropertiesMap.TryGetValue(itemType, out var itemPropertyList))
            {
                foreach (var key in itemPropertyList)
                {
                    CompareAndAddProperty<int>(key, current, reference, diffObjectDictionary);
                }
            }
        }

        private void CompareAndAddLongProperties(string itemType, JObject current,
            JObject reference, IDictionary<string, object> diffObjectDictionary)
        {
            if (itemLongPropertiesMap.TryGetValue(itemType, out var itemPropertyList))
            {
                foreach (var key in itemPropertyList)
                {
                    CompareAndAddProperty<long>(key, current, reference, diffObjectDictionary);
                }
            }
        }

        private void CompareAndAddBoolProperties(string itemType, JObject current,
            JObject reference, IDictionary<string, object> diffObjectDictionary)
        {
            if (itemBoolPropertiesMap.TryGetValue(itemType, out var itemPropertyList))
            {
                foreach (var key in itemPropertyList)
                {
                    CompareAndAddProperty<bool>(key, current, reference, diffObjectDictionary);
                }
            }
        }

        private void CompareAndAddStringProperties(string itemType, JObject current,
            JObject reference, IDictionary<string, object> diffObjectDictionary)
        {
            if (itemStringPropertiesMap.TryGetValue(itemType, out var itemPropertyList))
            {
                foreach (var key in itemPropertyList)
                {
                    CompareAndAddStringProperty(key, current, reference, diffObjectDictionary);
                }
            }
        }

        /// <summary>
        /// Only an empty current snapshot stops the comparison here; a null reference is passed on
        /// to CreateDiffObjects as it is.
        /// </summary>
        private object Compare(EntityInfo currentEntity, EntityInfo referenceEntity)
        {
          
            var current = Parse(currentEntity);
            var reference = Parse(referenceEntity);
            if (current == null)
            {
                return null;
            }
            // The simulation object records name their type "ItemTypeString" (the property they are
            // made from). A record with neither gives null, which throws on the map lookups if
            // CreateDiffObjects passes it on.
            var itemType = GetPropertyValue<string>(current, "ItemType") ?? GetPropertyValue<string>(current, "ItemTypeString");
            var diffObjects = CreateDiffObjects(itemType, current, reference);
            return diffObjects;
        }

        /// <summary>
        /// A missing key gives default(T), for example null for string or 0 for int; a present key
        /// is converted with Value&lt;T&gt;.
        /// </summary>
        protected static T GetPropertyValue<T>(JObject simObject, string key)
        {
            if (!simObject.TryGetValue(key, out var propertyToken))
            {
                return default(T);
            }
            return propertyToken.Value<T>();
        }

        /// <summary>
        /// Comparison is ordinal, so "Pump" and "pump" differ. If the key was already recorded, the
        /// first value is kept.
        /// </summary>
        public static void CompareAndAddStringProperty(string key, JObject currentJObject, JObject referenceJObject, IDictionary<string, object> diffObjectDictionary)
        {
            if (currentJObject.TryGetValue(key, out var currentItem) && referenceJObject.TryGetValue(key, out var referenceItem))
            {
                var current = currentItem.Value<string>();
                var reference = referenceItem.Value<string>();
                if (!string.Equals(current, reference, StringComparison.Ordinal) && !diffObjectDictionary.ContainsKey(key))
                {
                    diffObjectDictionary.Add(key, current);
                }
            }
        }

        /// <summary>
        /// Null tokens are handled before conversion: current null and reference 5 records null;
        /// current 3 and reference null records 3; both null records nothing. Otherwise the
        /// converted values are compared with IEquatable, so 2.5 against 2.5 records nothing and
        /// 2.5 against 2.6 records 2.5.
        /// </summary>
        public static void CompareAndAddProperty<T>(string key, JObject currentJObject, JObject referenceJObject, IDictionary<string, object> diffObjectDictionary) where T : IEquatable<T>
        {

            if (currentJObject.TryGetValue(key, out var currentItem) && referenceJObject.TryGetValue(key, out var referenceItem))
            {
                if (currentItem.Type == JTokenType.Null ||
                    referenceItem.Type == JTokenType.Null)
                {
                    if (currentItem.Type != referenceItem.Type) //specifically use != as multilevel comparison required 
                    {
                        diffObjectDictionary[key] = currentItem.Type == JTokenType.Null ? null : (object)currentItem.Value<T>();
                        return;
                    }
                    // If values are raw null - skip the comparison further for that key
                    // no need to compare as JSON.NET throws "Requested value is null." for Value<T>() on a raw null
                }
                else
                {
                    var current = currentItem.Value<T>();
                    var reference = referenceItem.Value<T>();
                    if (!current.Equals(reference))
                    {
                        diffObjectDictionary[key] = current;
                    }
                }
            }
        }

        /// <summary>
        /// As with the other comparers, a key absent from either record is never reported.
        /// </summary>
        public static void CompareAndAddObjectArrayProperty(string key, JObject currentJObject, JObject referenceJObject, IDictionary<string, object> diffObjectDictionary)
        {
            // The stored value is the current JToken itself, not a converted copy.
            if (currentJObject.TryGetValue(key, out var current) && referenceJObject.TryGetValue(key, out var reference))
            {
                if (!jTokenEqualityComparer.Equals(current, reference))
                {
                    diffObjectDictionary[key] = current;
                }
            }
        }

        /// <summary>
        /// Unlike the object-array comparer, this one relies on Equals of the values returned by
        /// Value&lt;object&gt;() rather than on a structural token comparison.
        /// </summary>
        public static void CompareAndAddObjectProperty(string key, JObject currentJObject, JObject referenceJObject, IDictionary<string, object> diffObjectDictionary)
        {
            if (currentJObject.TryGetValue(key, out var currentItem) && referenceJObject.TryGetValue(key, out var referenceItem))
            {
                var current = currentItem.Value<object>();
                var reference = referenceItem.Value<object>();
                if (!current.Equals(reference))
                {
                    diffObjectDictionary[key] = current;
                }
            }
        }

        /// <summary>
        /// Values are compared by their ToString text, ordinally, so the same entries written in
        /// another order or layout count as a change.
        /// </summary>
        public static void CompareAndAddDictionaryProperty(string key, JObject currentJObject, JObject referenceJObject, IDictionary<string, object> diffObjectDictionary)
        {
            if (currentJObject.TryGetValue(key, out var currentItem) && referenceJObject.TryGetValue(key, out var referenceItem))
            {
                var current = currentItem.Value<object>();
                var reference = referenceItem.Value<object>();
                if (!current.ToString().Equals(reference.ToString(), StringComparison.Ordinal))
                {
                    diffObjectDictionary[key] = current;
                }
            }
        }

        /// <summary>
        /// Only the first value of the collection is read. An empty or null string gives null; any
        /// other text goes to JObject.Parse, which throws if it is not a JSON object.
        /// </summary>
        private static JObject Parse(EntityInfo entity)
        {
            var simObjectString = entity.ValueCollection[0].GetString();
            return string.IsNullOrEmpty(simObjectString) ? null : JObject.Parse(simObjectString);
        }
    }
}
