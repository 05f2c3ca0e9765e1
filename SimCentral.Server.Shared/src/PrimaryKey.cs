namespace SimCentral.Server.Shared
{
    /// <summary>
    /// Class creates and provides utility method for PrimaryKey object
    /// </summary>
    public class PrimaryKey : NameKey
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryKey"/> class.
        /// </summary>
        /// <param name="input">The input string.</param>
        public PrimaryKey(string input)
            : base(input)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryKey"/> class
        /// with the specified namespace.
        /// </summary>
        /// <param name="namespacePrefix">The namespace.</param>
        /// <param name="input">The input.</param>
        public PrimaryKey(string namespacePrefix, string input)
            : base(namespacePrefix, input)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryKey"/> class.
        /// </summary>
        /// <param name="keyNamespace">The key namespace.</param>
        /// <param name="tokens">The tokens.</param>
        public PrimaryKey(NamespaceKey.KeyNamespace keyNamespace, params string[] tokens)
            : base(keyNamespace, tokens)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryKey"/> class.
        /// </summary>
        /// <param name="parent">The parent NameKey.</param>
        /// <param name="suffix">The suffix.</param>
        public PrimaryKey(NameKey parent, string suffix)
            : base(parent, suffix)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryKey"/> class.
        /// </summary>
        /// <param name="tokens">The tokens.</param>
        public PrimaryKey(string[] tokens)
            : base(tokens)
        {
        }

        /// <summary>
        /// Creates the primary key.
        /// </summary>
        /// <param name="modelTemplatePath">The model template path.</param>
        /// <returns>The primary key for the given path.</returns>
        public static PrimaryKey CreatePrimaryKey(string modelTemplatePath)
        {
            string[] sections = modelTemplatePath.Split('.');
            switch (sections.Length)
            {
                case 1:
                    // A single name, including an empty path, is placed under "Models" in the
                    // simulation namespace.
                    return new PrimaryKey(NamespaceKey.KeyNamespace.Sim, new string[] { "Models", sections[0] });
                case 2:
                    // Two sections give a simulation key only when the first is "Models" in any
                    // case; any other two-part path is a library key.
                    if (!sections[0].Equals("Models", System.StringComparison.OrdinalIgnoreCase))
                    {
                        return new PrimaryKey(NamespaceKey.KeyNamespace.Lib, sections);
                    }

                    return new PrimaryKey(NamespaceKey.KeyNamespace.Sim, sections);
                default:
                    // Three or more sections are passed as tokens without an explicit namespace.
                    return new PrimaryKey(sections);
            }
        }

        /// <summary>
        /// Extracts the array primary key.
        /// </summary>
        /// <returns>The primary key without the array index.</returns>
        public PrimaryKey ExtractArrayPrimaryKey()
        {
            PrimaryKey result = this;
            var lastName = this.LastName;
            var pos = lastName.LastIndexOf('[');
            // Requires a '[' after at least one character, so a name that starts with '[' or has
            // none is returned unchanged. LastIndexOf strips only the final index, so "A[1][2]"
            // becomes "A[1]".
            if (pos > 0)
            {
                var newLastName = lastName.Substring(0, pos);
                string[] originalLevels = System.Linq.Enumerable.ToArray(OriginalLevels);
                // The last level of the copied path is swapped for the name without its index, and
                // the key is rebuilt in the same namespace, so only the final level changes.
                originalLevels[originalLevels.Length - 1] = newLastName;
                result = new PrimaryKey(this.NamespaceEnum, originalLevels);
            }

            return result;
        }

        /// <summary>
        /// Extracts the array primary key with element name.
        /// </summary>
        /// <returns>Returns tuple of Primary key and element name string</returns>
        public System.Tuple<PrimaryKey, string> ExtractArrayPrimaryKeyWithElementName()
        {
            PrimaryKey tupleKey = this.ExtractArrayPrimaryKey();
            var lastName = this.LastName;
            var pos = lastName.LastIndexOf('[');

            if (pos > 0)
            {
                var start = pos + 1;
                var end = lastName.LastIndexOf(']');
                if (end > 0)
                {
                    // Takes the text between the last '[' and the last ']'. For "Item[3]", start
                    // is 5 and end is 6, giving "3".
                    var elementName = lastName.Substring(start, end - start);
                    return new System.Tuple<PrimaryKey, string>(tupleKey, elementName);
                }
            }

            // A name that is not an array element yields this key itself with an empty element
            // name.
            return new System.Tuple<PrimaryKey, string>(this, string.Empty);
        }
    }
}
