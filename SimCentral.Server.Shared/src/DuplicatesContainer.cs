using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// Groups values under case-insensitive keys and can flatten them into "key=value" strings for
    /// the export error message.
    /// </summary>
    public class DuplicatesContainer
    {
        /// <summary>
        /// Keys compare ordinal ignore-case, so "Pump" and "pump" share one list of values.
        /// </summary>
        readonly Dictionary<string, List<string>> duplicates = new Dictionary<string, List<string>>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// An intermediate list to enable serialization with Json to customers.
        /// </summary>
        List<string> keyValueCache = new List<string>();

        /// <summary>
        /// A list normally prepared by the MakePairs for a easy consumption by the serializer.
        /// </summary>
        public List<string> KeyValueCache => this.keyValueCache;

        /// <summary>
        /// A list of the duplicates
        /// </summary>
        public Dictionary<string, List<string>> Duplicates => this.duplicates;

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public DuplicatesContainer()
        {
        }

        /// <summary>
        /// Copy content from another container.
        /// </summary>
        /// <param name="source">The source container to copy</param>
        public void Copy(DuplicatesContainer source)
        {
            // A null source leaves this container unchanged.
            if (source != null)
            {
                foreach (var keyvalue in source.duplicates)
                {
                    // Add throws when a key is already present here, ignoring case, so copying
                    // into a non-empty container with overlapping keys fails partway. The value
                    // lists are shared with the source, not copied.
                    this.duplicates.Add(keyvalue.Key, keyvalue.Value);
                }
            }
        }

        /// <summary>
        /// Add a value to the container.
        /// </summary>
        /// <param name="key">the key to a list of values.</param>
        /// <param name="value">The value to add into the list of values.</param>
        public void Add(string key, string value)
        {
            // The first value for a key creates its list; later values append, and repeated values
            // are kept as duplicates.
            if (!this.duplicates.ContainsKey(key))
            {
                this.duplicates.Add(key, new List<string>());
            }

            this.duplicates[key].Add(value);
        }

        /// <summary>
        /// Make list of Key-Value Pairs used by the error message in export.
        /// </summary>
        public void MakePairs()
        {
            // Each value becomes its own entry, e.g. key "A" with values "x" and "y" yields "A=x"
            // and "A=y". KeyValueCache only reflects the state at the last call.
            this.keyValueCache = this.duplicates.SelectMany(d => d.Value.Select(parameter => d.Key + "=" + parameter)).ToList();
        }

        /// <summary>
        /// Clear the list of duplicates.
        /// </summary>
        public void Clear()
        {
            // Only the dictionary is cleared; KeyValueCache keeps its last pairs until MakePairs
            // runs again.
            this.duplicates.Clear();
        }
    }
}
