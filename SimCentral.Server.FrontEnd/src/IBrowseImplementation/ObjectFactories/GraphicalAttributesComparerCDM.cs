/*
 * Computes the graphical part of a change set by comparing a current JSON item with a reference
 * one and keeping only what differs. CreateDiffObjects routes by item type. Container types walk
 * every entry under GraphicObjects, object types compare the single GraphicObject entry, and other
 * types yield null. Each graphic object is reduced to its doubles, ints and strings dictionaries,
 * each diffed by key. The result is an anonymous object shaped like the input, or null when
 * nothing changed, and flowsheet strings use a looser comparison than every other dictionary.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    public class GraphicalAttributesComparerCDM : AttributesComparer
    {
        public const string GraphicObjects = "GraphicObjects";
        public const string GraphicObject = "GraphicObject";
        private const string DoublesDictionary = "DoublesDictionary";
        private const string IntsDictionary = "IntsDictionary";
        private const string StringsDictionary = "StringsDictionary";

        /// <summary>
        /// Copies each name into the inherited graphicalContainerList and graphicalObjectList that
        /// CreateDiffObjects checks, so later changes to the caller's collections have no effect.
        /// </summary>
        public GraphicalAttributesComparerCDM(ICollection<string> graphicalContainerList, ICollection<string> graphicalObjectList)
        {
            foreach (string container in graphicalContainerList)
            {
                this.graphicalContainerList.Add(container);
            }

            foreach (string graphicalObject in graphicalObjectList)
            {
                this.graphicalObjectList.Add(graphicalObject);
            }
        }

        public override object CreateDiffObjects(string itemType, JObject current, JObject reference)
        {
            if (graphicalContainerList.Contains(itemType))
            {
                // Only the item type "Flowsheet" switches its strings to the flowsheet comparison;
                // other container types use the default rules.
                return CreateDiffGraphicalObjects(current, reference, itemType == "Flowsheet");
            }
            else if (graphicalObjectList.Contains(itemType))
            {
                return CreateDiffGraphicalObject(current, reference);
            }
            else return null;
        }

        private static object CreateDiffGraphicalObjects(JObject current, JObject reference, bool isFlowsheet)
        {
            // Both items must carry GraphicObjects; if either lacks it, no diff is produced,
            // rather than the missing side being treated as empty.
            if (current.TryGetValue(GraphicObjects, out var currentToken) && reference.TryGetValue(GraphicObjects, out var referenceToken))
            {
                var currentTokenValue = currentToken.Value<JObject>();
                var referenceTokenValue = referenceToken.Value<JObject>();

                return CreateDiffGraphicalObject(currentTokenValue, referenceTokenValue, isFlowsheet);
            }

            return null;
        }

        /// <summary>
        /// This variant reports changed and added keys, but it never resends the whole dictionary
        /// when keys were removed and gives IntermediatePointPosition entries no special treatment.
        /// </summary>
        private static IReadOnlyDictionary<string, T> CreateFlowsheetDiffDictionaryObjects<T>(string key, JObject current, JObject reference)
        {
            var result = new Dictionary<string, T>();

            if (current.TryGetValue(key, out var currentToken) && reference.TryGetValue(key, out var referenceToken))
            {
                var referenceValue = referenceToken.Value<JObject>();
                CreateFlowsheetDiffDictionaryObjects(currentToken, referenceValue, result);
            }

            return result;
        }

        /// <summary>
        /// Each child is cast to JProperty, so the current token must be a JSON object. A key whose
        /// reference value is null is not reported even if the current value is set, and a key
        /// absent from the reference is added with its current value.
        /// </summary>
        private static void CreateFlowsheetDiffDictionaryObjects<T>(IEnumerable<JToken> currentToken, JObject referenceValue, Dictionary<string, T> dictionary)
        {
            foreach (var current1 in currentToken)
            {
                var current = (JProperty)current1;
                if (referenceValue.TryGetValue(current.Name, out var innerReferenceToken))
                {
                    var refValue = innerReferenceToken.Value<T>();
                    var curValue = current.Value.Value<T>();
                    if (refValue != null) CompareAndAddChangedValue(dictionary, refValue, curValue, current);
                }
                else AddNewValue(dictionary, current);
            }
        }

        private static void AddNewValue<T>(Dictionary<string, T> dictionary, JProperty jProperty)
        {
            var jValue = jProperty.Value.Value<T>();
            dictionary.Add(jProperty.Name, jValue);
        }

        private static void CompareAndAddChangedValue<T>(Dictionary<string, T> dictionary, T refValue, T curValue, JProperty jProperty)
        {
            // This uses the reference value's Equals, which is why the caller checks that value
            // for null first.
            if (!refValue.Equals(curValue))
                dictionary.Add(jProperty.Name, curValue);
        }

        private static object CreateDiffGraphicalObject(JObject currentTokenValue, JObject referenceTokenValue, bool isFlowsheet)
        {
            var diffGraphicalObjects = new Dictionary<string, object>();
            // Keys present only in the reference are ignored, so removed graphic objects do not
            // appear in the diff.
            foreach (var currentGraphicalObject in currentTokenValue)
            {
                if (referenceTokenValue.TryGetValue(currentGraphicalObject.Key, out var innerReferenceToken))
                {
                    AddDiffObjectToDictionary(isFlowsheet, currentGraphicalObject, innerReferenceToken, diffGraphicalObjects);
                }
                else
                {
                    // A graphic object that is new in the current item is copied whole as its raw
                    // JToken, not reduced to its dictionaries.
                    diffGraphicalObjects.Add(currentGraphicalObject.Key, currentGraphicalObject.Value);
                }
            }

            // Null rather than an empty dictionary signals that nothing changed.
            return diffGraphicalObjects.Count > 0 ? diffGraphicalObjects : null;
        }

        private static void AddDiffObjectToDictionary(bool isFlowsheet, KeyValuePair<string, JToken> currentGraphicalObject, JToken innerReferenceToken, Dictionary<string, object> diffGraphicalObjects)
        {
            var currentValue = currentGraphicalObject.Value.Value<JObject>();
            var referenceValue = innerReferenceToken.Value<JObject>();


            // This returns null when none of the three dictionaries changed, and in that case the
            // key is left out of the result.
            var diffGraphicalObject = CreateDiffGraphicalObjectFromDictionaries(currentValue.Value<JObject>(), referenceValue.Value<JObject>(), isFlowsheet);
            if (diffGraphicalObject != null)
            {
                diffGraphicalObjects.Add(currentGraphicalObject.Key, diffGraphicalObject);
            }
        }

        private static object CreateDiffGraphicalObject(JObject current, JObject reference)
        {
            if (current.TryGetValue(GraphicObject, out var currentToken) && reference.TryGetValue(GraphicObject, out var referenceToken))
            {
                var currentTokenValue = currentToken.Value<JObject>();
                var referenceTokenValue = referenceToken.Value<JObject>();

                return CreateDiffGraphicalObjectFromDictionaries(currentTokenValue, referenceTokenValue, false);
            }

            return null;
        }

        /// <summary>
        /// A dictionary missing from either side gives an empty result, so it counts as unchanged.
        /// </summary>
        private static object CreateDiffGraphicalObjectFromDictionaries(JObject currentTokenValue, JObject referenceTokenValue, bool isFlowsheet)
        {
            var diffDoubles = CreateDiffDictionaryObjects<double>(DoublesDictionary, currentTokenValue, referenceTokenValue);
            var diffInts = CreateDiffDictionaryObjects<int>(IntsDictionary, currentTokenValue, referenceTokenValue);

            var diffStrings = isFlowsheet
                ? CreateFlowsheetDiffDictionaryObjects<string>(StringsDictionary, currentTokenValue, referenceTokenValue)
                : CreateDiffDictionaryObjects<string>(StringsDictionary, currentTokenValue, referenceTokenValue);

            // The output carries a property named GraphicObject holding the string
            // "GraphicObject", the same marker that Trim emits.
            if (diffDoubles.Count > 0 || diffInts.Count > 0 || diffStrings.Count > 0)
                return new
                {
                    GraphicObject,
                    DoublesDictionary = diffDoubles,
                    IntsDictionary = diffInts,
                    StringsDictionary = diffStrings
                };
            else
                return null;
        }

        /// <summary>
        /// Example: for reference {"A":1,"B":2} and current {"A":1,"B":3,"C":4} the result is
        /// {"B":3,"C":4}. For current {"A":1}, key B is gone, so the result is the full {"A":1}. If
        /// the current value is not a JSON object, currentValue is null and any reference property
        /// triggers the full copy.
        /// </summary>
        internal static IReadOnlyDictionary<string, T> CreateDiffDictionaryObjects<T>(string key, JObject current, JObject reference)
        {
            var result = new Dictionary<string, T>();

            if (current.TryGetValue(key, out var currentToken) && reference.TryGetValue(key, out var referenceToken))
            {
                // When the reference has a key the current one lacks, some keys were
                // removed; the whole current dictionary is sent instead of a diff so the client
                // replaces its copy rather than keeping stale keys.
                var currentValue = currentToken as JObject;
                if (referenceToken.Children<JProperty>().Any(p => currentValue?.Property(p.Name) == null))
                {
                    foreach (var current1 in currentToken)
                    {
                        var currentProperty = (JProperty)current1;
                        var jValue = currentProperty.Value.Value<T>();
                        result.Add(currentProperty.Name, jValue);
                    }
                    return result;
                }
                
                var referenceValue = referenceToken.Value<JObject>();

                foreach (var current1 in currentToken)
                {
                    var currentProperty = (JProperty)current1;
                    if (referenceValue.TryGetValue(currentProperty.Name, out var innerReferenceToken))
                    {
                        var skipCondition = CheckSkipCondition(currentProperty);
                        var refValue = innerReferenceToken.Value<T>();
                        var curValue = currentProperty.Value.Value<T>();
                        // Pairs where both values are null are skipped. A null reference with a
                        // set current is reported, and a set reference with a null current is
                        // reported as null. IntermediatePointPosition entries are reported
                        // whenever either value is set, even when the two are equal.
                        if ((refValue != null || curValue != null) && (skipCondition || refValue == null || !refValue.Equals(curValue)))
                            result.Add(currentProperty.Name, curValue);
                    }
                    else
                    {
                        var jValue = currentProperty.Value.Value<T>();
                        result.Add(currentProperty.Name, jValue);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The match is by substring, so any key that contains IntermediatePointPosition is caught,
        /// whatever comes before or after it.
        /// </summary>
        private static bool CheckSkipCondition(JProperty jProperty)
        {
            return jProperty.Name.Contains("IntermediatePointPosition");
        }
    }
}
