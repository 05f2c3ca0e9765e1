/*
 * Defines the XML-serialized data contracts that the service messages carry, in the
 * urn:data.asb.iom:3 namespace. These are the call result with its message lists, localized texts,
 * named values, source handles, cryptographic and authentication settings, and the typed Value
 * that holds one item of many schema types. ArchestrAResult is the type with behavior: Create
 * starts a successful result, AddErrorMessage and AddException fail it and append texts, and
 * Concatenate folds another result in. All of them go through the shared Append helper, which
 * creates a message list only when there is something to add. Value names its element through
 * DataType, so Item and DataType are set together.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Serialization;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts
{
    /// <summary>
    /// The result of an ArchestrA call. A result is created successful and empty; adding an error
    /// message marks it failed; Concatenate gathers another result into this one.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class ArchestrAResult
    {
        /// <summary>
        /// XmlElement Order fixes the element sequence of a serialized result: success, code, the
        /// three message lists, then extensions.
        /// </summary>
        [XmlElement(Order = 0)]
        public bool Success { get; set; }

        [XmlElement(Order = 1)]
        public ulong ResultCode { get; set; }

        [XmlElement("SuccessMessages", Order = 2)]
        public LocalizedTextCollection SuccessMessages { get; set; }

        [XmlElement("InformationMessages", Order = 3)]
        public LocalizedTextCollection InformationMessages { get; set; }

        [XmlElement("ErrorMessages", Order = 4)]
        public LocalizedTextCollection ErrorMessages { get; set; }

        [XmlElement("Extensions", Order = 5)]
        public NamedValueCollection Extensions { get; set; }

        /// <summary>
        /// Sets Success to true and nothing else, so ResultCode starts at 0 and every message list
        /// and Extensions start null until something is added.
        /// </summary>
        public static ArchestrAResult Create(string location = null)
        {
            return new ArchestrAResult { Success = true };
        }

        /// <summary>
        /// Appends the messages of the result to this one; a failed result makes this one failed,
        /// and its result code is taken when this one has none yet.
        /// </summary>
        public void Concatenate(ArchestrAResult result)
        {
            // A null result is ignored and leaves this one, its success included, untouched.
            if (result == null)
            {
                return;
            }

            // Logical AND: once either result has failed, this one stays failed, and a later
            // successful result cannot restore it.
            this.Success &= result.Success;
            // Lists are merged in error, information, success order, and the other result's
            // LocalizedText objects themselves are added, so both results end up holding the same
            // instances.
            this.ErrorMessages = Append(this.ErrorMessages, result.ErrorMessages);
            this.InformationMessages = Append(this.InformationMessages, result.InformationMessages);
            this.SuccessMessages = Append(this.SuccessMessages, result.SuccessMessages);
            // Zero counts as no code yet: if this has 0 and the other has 5, this takes 5; if this
            // already has 3, it keeps 3.
            if (this.ResultCode == 0)
            {
                this.ResultCode = result.ResultCode;
            }
        }

        public void AddErrorMessage(string message, params object[] arguments)
        {
            // Failure is recorded before the text check, so an empty or null message still fails
            // the result while adding no text.
            this.Success = false;
            if (!string.IsNullOrEmpty(message))
            {
                // Formatting happens only when arguments are given, so a message with braces but
                // no arguments is kept literally; with arguments, "Tag {0} missing" and "T1" give
                // "Tag T1 missing" in the current culture.
                string text = arguments != null && arguments.Length > 0 ? string.Format(CultureInfo.CurrentCulture, message, arguments) : message;
                // Each text is tagged with the current culture's name as its locale.
                this.ErrorMessages = Append(this.ErrorMessages, new[] { new LocalizedText { Locale = CultureInfo.CurrentCulture.Name, Text = text } });
            }
        }

        /// <summary>
        /// Adds the message of the exception and of each inner exception as error messages.
        /// </summary>
        public void AddException(Exception exception)
        {
            // Walks from the outer exception inward, so the outermost message comes first; a null
            // exception adds nothing and, unlike AddErrorMessage, leaves Success as it was.
            for (; exception != null; exception = exception.InnerException)
            {
                this.AddErrorMessage(exception.Message);
            }
        }

        /// <summary>
        /// Zero when the other result reports the same: success, result code and messages.
        /// </summary>
        public int CompareTo(ArchestrAResult other)
        {
            // Any result sorts after null.
            if (other == null)
            {
                return 1;
            }

            // Boolean ordering puts false before true, so a failed result sorts before a
            // successful one; result codes break ties, then the message texts.
            int compared = this.Success.CompareTo(other.Success);
            if (compared == 0)
            {
                compared = this.ResultCode.CompareTo(other.ResultCode);
            }

            // Only the Text of each message is compared, ordinally; locales are not, so the same
            // text tagged with two cultures compares equal.
            return compared != 0 ? compared : string.CompareOrdinal(Texts(this), Texts(other));
        }

        /// <summary>
        /// Builds one comparable string from the three lists in error, information, success order,
        /// closing each list with a "|" marker so that a message moved from one list to another
        /// changes the string.
        /// </summary>
        private static string Texts(ArchestrAResult result)
        {
            var all = new System.Collections.Generic.List<LocalizedText>();
            foreach (LocalizedTextCollection messages in new[] { result.ErrorMessages, result.InformationMessages, result.SuccessMessages })
            {
                // A null list counts as empty, so a null and an empty list compare the same.
                all.AddRange(messages ?? new LocalizedTextCollection());
                all.Add(null);
            }

            // Example: one error "E" and no other messages gives "E\n|\n|\n|".
            return string.Join("\n", all.ConvertAll(m => m == null ? "|" : m.Text));
        }

        /// <summary>
        /// Returns the list to store back: null messages leave the target as it was, possibly still
        /// null; otherwise the list is created on first use and the messages are added in their
        /// order.
        /// </summary>
        private static LocalizedTextCollection Append(LocalizedTextCollection target, System.Collections.Generic.IEnumerable<LocalizedText> messages)
        {
            if (messages == null)
            {
                return target;
            }

            target = target ?? new LocalizedTextCollection();
            foreach (LocalizedText message in messages)
            {
                target.Add(message);
            }

            return target;
        }
    }

    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class LocalizedText
    {
        [XmlElement(Order = 0)]
        public string Locale { get; set; }

        [XmlElement(Order = 1)]
        public string Text { get; set; }
    }

    public class LocalizedTextCollection : ObservableCollection<LocalizedText>
    {
    }

    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class NamedValue
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        [XmlElement(Order = 1)]
        public Value Value { get; set; }
    }

    public class NamedValueCollection : ObservableCollection<NamedValue>
    {
    }

    public class ValueCollection : ObservableCollection<Value>
    {
    }

    /// <summary>
    /// Names an item of a source: its key, the source and the item's name path.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class SourceHandle
    {
        /// <summary>
        /// The key is a typed Value, so it can be of any schema type Value carries.
        /// </summary>
        [XmlElement(Order = 0)]
        public Value Key { get; set; }

        [XmlElement(Order = 1)]
        public ushort SourceId { get; set; }

        [XmlElement(Order = 2)]
        public string NamePath { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class AuthenticationData
    {
        /// <summary>
        /// base64Binary writes the bytes as base64 text inside the element.
        /// </summary>
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Data { get; set; }

        [XmlElement(Order = 1, DataType = "base64Binary")]
        public byte[] InitializationVector { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class PublicKey
    {
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// The Diffie-Hellman group, the algorithms and the private key length (bytes) of a connection.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class CryptographicConfiguration
    {
        /// <summary>
        /// The group's prime and generator travel as raw bytes written as base64 text.
        /// </summary>
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Prime { get; set; }

        [XmlElement(Order = 1, DataType = "base64Binary")]
        public byte[] Generator { get; set; }

        [XmlElement(Order = 2)]
        public CryptographicHashAlgorithm Hash { get; set; }

        [XmlElement(Order = 3)]
        public SymmetricEncryptionAlgorithm SymmetricAlgorithm { get; set; }

        [XmlElement(Order = 4)]
        public int KeySize { get; set; }

        /// <summary>
        /// The solution the configuration belongs to; the repositories keep it, it is not sent.
        /// </summary>
        [XmlIgnore]
        public string SolutionName { get; set; }
    }

    /// <summary>
    /// The shared secret of a solution, which signs the authentication data of its connections.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class SystemAuthenticationConfiguration
    {
        [XmlElement(Order = 0)]
        public string SolutionName { get; set; }

        [XmlElement(Order = 1)]
        public string SharedSecret { get; set; }

        [XmlElement(Order = 2)]
        public SharedSecretType SharedSecretFormat { get; set; }
    }

    /// <summary>
    /// Where a solution's discovery services are found.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class DiscoveryConfiguration
    {
        [XmlElement(Order = 0)]
        public string SolutionName { get; set; }
    }

    /// <summary>
    /// A value and the schema type it is written as.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class Value
    {
        /// <summary>
        /// XmlChoiceIdentifier makes the serializer pick the element name from DataType when
        /// writing and set DataType from the element name when reading. Several names share one CLR
        /// type (string for anyURI, duration, integer and string; DateTime for date, dateTime and
        /// time; byte[] for base64 and hex; ushort for Char and UnsignedShort), so only DataType
        /// tells them apart, and it must agree with Item's type when set by hand.
        /// </summary>
        [XmlElement("TypeAnyUri", typeof(string), DataType = "anyURI", Order = 0)]
        [XmlElement("TypeBase64Binary", typeof(byte[]), DataType = "base64Binary", Order = 0)]
        [XmlElement("TypeBoolean", typeof(bool), Order = 0)]
        [XmlElement("TypeByte", typeof(sbyte), Order = 0)]
        [XmlElement("TypeChar", typeof(ushort), Order = 0)]
        [XmlElement("TypeDate", typeof(DateTime), DataType = "date", Order = 0)]
        [XmlElement("TypeDateTime", typeof(DateTime), Order = 0)]
        [XmlElement("TypeDecimal", typeof(decimal), Order = 0)]
        [XmlElement("TypeDouble", typeof(double), Order = 0)]
        [XmlElement("TypeDuration", typeof(string), DataType = "duration", Order = 0)]
        [XmlElement("TypeFloat", typeof(float), Order = 0)]
        [XmlElement("TypeGuid", typeof(Guid), Order = 0)]
        [XmlElement("TypeHexBinary", typeof(byte[]), DataType = "hexBinary", Order = 0)]
        [XmlElement("TypeInt", typeof(int), Order = 0)]
        [XmlElement("TypeInteger", typeof(string), DataType = "integer", Order = 0)]
        [XmlElement("TypeLocalizedText", typeof(LocalizedText), Order = 0)]
        [XmlElement("TypeLong", typeof(long), Order = 0)]
        [XmlElement("TypeNamedValue", typeof(NamedValue), Order = 0)]
        [XmlElement("TypeShort", typeof(short), Order = 0)]
        [XmlElement("TypeSourceHandle", typeof(SourceHandle), Order = 0)]
        [XmlElement("TypeString", typeof(string), Order = 0)]
        [XmlElement("TypeTime", typeof(DateTime), DataType = "time", Order = 0)]
        [XmlElement("TypeUnsignedByte", typeof(byte), Order = 0)]
        [XmlElement("TypeUnsignedInt", typeof(uint), Order = 0)]
        [XmlElement("TypeUnsignedLong", typeof(ulong), Order = 0)]
        [XmlElement("TypeUnsignedShort", typeof(ushort), Order = 0)]
        [XmlChoiceIdentifier("DataType")]
        public object Item { get; set; }

        /// <summary>
        /// Not written as an element of its own: its value is carried by the chosen element name of
        /// Item.
        /// </summary>
        [XmlIgnore]
        public ValueDataType DataType { get; set; }
    }
}
