/*
 * Converts a StringDictionary into a generic Dictionary or into "key = value" text lines, and the
 * last step hands those lines to EnumerableUtilities for a labelled newline-delimited string.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Ixvoto.Utilities
{
    public static class StringDictionaryUtilities
    {
        /// <summary>
        /// StringDictionary keys are unique, so Add never meets a duplicate; they come out
        /// lowercased, so the result holds lowercase keys.
        /// </summary>
        public static Dictionary<string, string> ConvertToDictionary(StringDictionary dictionary)
        {
            var returnDict = new Dictionary<string, string>();
            foreach (string key in dictionary.Keys)
            {
                returnDict.Add(key, dictionary[key]);
            }

            return returnDict;
        }

        /// <summary>
        /// The pairs are produced lazily, so the dictionary is read only when the result is
        /// enumerated; a null value gives "key = ".
        /// </summary>
        public static IEnumerable<string> GetDictionaryPairs(StringDictionary dictionary)
        {
            foreach (var key in dictionary.Keys)
            {
                string value = dictionary[(string) key];
                string keyValuePair = key + " = " + value;
                yield return keyValuePair;
            }
        }

        public static string ToStringNewLineDelimited(string label, StringDictionary dictionary)
        {
            IEnumerable<string> dictionaryPairs = GetDictionaryPairs(dictionary);
            return EnumerableUtilities.ToStringNewLineDelimited(label, dictionaryPairs);
        }
    }
}
