/*
 * Generic item carried across the service: identity fields (name, object id, item and model type,
 * revision, message version, error text) plus four string-keyed bags of bools, doubles, ints and
 * strings. The bags start null. The Add methods create a bag on first use, and
 * InitializeDictionaries creates any that are still missing, so a reader of the bag properties
 * must otherwise allow for null. The copy constructor gives the copy its own dictionaries, and
 * ToString renders the set fields and each non-null bag as text lines.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    [DataContract(Name = "ItemMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.38.25/ItemMsg")]
    public class ItemMsg : IExtensibleDataObject
    {
        #region Constructors
        public ItemMsg() 
        {}

        /// <summary>
        /// Each non-null bag is copied into a new dictionary, so adding or removing keys on the
        /// copy leaves the source unchanged. A null bag in the source stays null, and source itself
        /// must not be null.
        /// </summary>
        public ItemMsg(ItemMsg source)
        {
            Ints = CloneDictionary<int>(source.Ints);
            Strings = CloneDictionary<string>(source.Strings);
            Doubles = CloneDictionary<double>(source.Doubles);
            Bools = CloneDictionary<bool>(source.Bools);

            Name = source.Name;
            ObjectId = source.ObjectId;
            ItemType = source.ItemType;
            ModelType = source.ModelType;
            MessageVersion = source.MessageVersion;
            ObjectRevision = source.ObjectRevision;
            ErrorString = source.ErrorString;
            // Assigned by reference, so both instances share the same extension object.
            ExtensionData = source.ExtensionData;
        }
        #endregion

        /// <summary>
        /// Setting a bag replaces the backing field that the Add methods also write to, so a later
        /// AddBool lands in the assigned dictionary.
        /// </summary>
        [DataMemberAttribute]
        public Dictionary<string, bool> Bools
        {
            get { return bools; }
            set { bools = value; }
        }

        [DataMemberAttribute]
        public Dictionary<string, double> Doubles
        {
            get { return doubles; }
            set { doubles = value; }
        }    

        [DataMemberAttribute]
        public string ErrorString
        {
            get;
            set;
        }
        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108

        [DataMemberAttribute]
        public Dictionary<string, int> Ints
        {
            get { return ints; }
            set { ints = value; }
        }

        [DataMemberAttribute]
        public string ItemType
        {
            get;
            set;
        }

        [DataMemberAttribute]
        public int MessageVersion
        {
            get;
            set;
        }

        [DataMemberAttribute]
        public string ModelType
        {
            get;
            set;
        }

        [DataMemberAttribute]
        public string Name
        {
            get;
            set;
        }

        [DataMemberAttribute]
        public long ObjectId
        {
            get;
            set;
        }

        [DataMemberAttribute]
        public int ObjectRevision
        {
            get;
            set;
        }

        [DataMemberAttribute]
        public Dictionary<string, string> Strings
        {
            get { return strings; }
            set { strings = value; }
        }

        #region Public Methods
        /// <summary>
        /// Overwrites an existing key instead of throwing, because Add uses the indexer. Creates
        /// the bag if it is null.
        /// </summary>
        public void AddBool(string key, bool value)
        {
            Add(ref bools, key, value);
        }

        /// <summary>
        /// A null argument is ignored, and incoming keys overwrite existing ones: {a=true} merged
        /// with {a=false} leaves a=false.
        /// </summary>
        public void AddBools(Dictionary<string, bool> values)
        {
            if (values == null)
            {
                return;
            }

            foreach (var pair in values)
            {
                AddBool(pair.Key, pair.Value);
            }
        }

        public void AddDouble(string key, double value)
        {
            Add(ref doubles, key, value);
        }

        /// <summary>
        /// Follows the same merge rule as AddBools.
        /// </summary>
        public void AddDoubles(Dictionary<string, double> values)
        {
            if (values == null)
            {
                return;
            }

            foreach (var pair in values)
            {
                AddDouble(pair.Key, pair.Value);
            }
        }

        public void AddInt(string key, int value)
        {
            Add(ref ints, key, value);
        }

        /// <summary>
        /// Follows the same merge rule as AddBools.
        /// </summary>
        public void AddInts(Dictionary<string, int> values)
        {
            if (values == null)
            {
                return;
            }

            foreach (var pair in values)
            {
                AddInt(pair.Key, pair.Value);
            }
        }

        public void AddString(string key, string value)
        {
            Add(ref strings, key, value);
        }

        /// <summary>
        /// Follows the same merge rule as AddBools.
        /// </summary>
        public void AddStrings(Dictionary<string, string> values)
        {
            if (values == null)
            {
                return;
            }

            foreach (var pair in values)
            {
                AddString(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Only bags that are null get created, so existing contents are kept. After this call all
        /// four bag properties are non-null.
        /// </summary>
        public void InitializeDictionaries()
        {
            if (bools == null)
            {
                bools = new Dictionary<string, bool>();
            }
            if (ints == null)
            {
                ints = new Dictionary<string, int>();
            }
            if (doubles == null)
            {
                doubles = new Dictionary<string, double>();
            }
            if (strings == null)
            {
                strings = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Null strings and zero numbers are skipped, so a revision or version of 0 is not printed;
        /// ObjectId and ErrorString are never printed. The invariant culture makes a double such as
        /// 1.5 print with a dot on any machine.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (Name != null)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Name: {0}; ", Name));
            }

            if (ItemType != null)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "ItemType: {0}; ", ItemType));
            }

            if (ModelType != null)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "ModelType: {0}; ", ModelType));
            }

            if (ObjectRevision != 0)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "ObjectRevision: {0}; ", ObjectRevision));
            }

            if (MessageVersion != 0)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "MessageVersion: {0}; ", MessageVersion));
            }

            // Bags print in the fixed order Bools, Doubles, Ints, Strings. A null bag prints
            // nothing, and an empty one prints only its heading.
            DictionaryAsString(sb, Bools, "Bools");
            DictionaryAsString(sb, Doubles, "Doubles");
            DictionaryAsString(sb, Ints, "Ints");
            DictionaryAsString(sb, Strings, "Strings");

            return sb.ToString();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The dictionary is passed by ref so a newly created one is stored back into the caller's
        /// field. Without ref the new bag would be lost and the field would stay null.
        /// </summary>
        private static void Add<T>(ref Dictionary<string, T> theDictionary, string key, T value)
        {
            if (theDictionary == null)
            {
                theDictionary = new Dictionary<string, T>();
            }

            theDictionary[key] = value;
        }

        private static Dictionary<string, T> CloneDictionary<T>(Dictionary<string, T> from)
        {
            if (from == null)
            {
                return null;
            }

            // The copying constructor copies every entry into a dictionary with the default key
            // comparer.
            var newDictionary = new Dictionary<string, T>(from);
            return newDictionary;
        }

        /// <summary>
        /// Example: Ints {x=3} appends "Ints:" and then "  x = 3; ", each on its own line.
        /// </summary>
        private static void DictionaryAsString<T>(StringBuilder sb, IEnumerable<KeyValuePair<string, T>> theDict, string name)
        {
            if (theDict == null)
            {
                return;
            }

            sb.Append(name);
            sb.AppendLine(":");
            foreach (var pair in theDict)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} = {1}; ", pair.Key, pair.Value));
            }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// These start null and are created only by Add or InitializeDictionaries, or assigned
        /// through the bag properties.
        /// </summary>
        private Dictionary<string, bool> bools;
        private Dictionary<string, double> doubles;
        private Dictionary<string, int> ints;
        private Dictionary<string, string> strings;
        #endregion
    }
}
