using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixvoto.Utilities.IData
{
    /// <summary>
    /// Holds sets of mappings used throughout the Variant framework
    /// </summary>
    public static class SupportedKeywordMapping
    {
        /// <summary>
        /// Maps a list of <see cref="SupportedKeywords"/> by their enum name structure as a string
        /// e.g {"Clear",<see cref="SupportedKeywords.Clear"/>}
        /// </summary>
        public static IDictionary<string, SupportedKeywords> KeywordDictionary { get { return SupportedKeywordDictionary.Value; } }

        private static readonly Lazy<IDictionary<string, SupportedKeywords>> SupportedKeywordDictionary =
            new Lazy<IDictionary<string, SupportedKeywords>>(() =>
            {
                // Keys are the enum member names, compared ignoring case (the item-name mapper
                // upper-cases the keyword it reads); an alias maps to the value it names.
                var supportedKeywordMap = Enum.GetNames(typeof(SupportedKeywords))
                .ToDictionary(name => name, name => (SupportedKeywords)Enum.Parse(typeof(SupportedKeywords), name), StringComparer.OrdinalIgnoreCase);

                return supportedKeywordMap;
            });
    }
}
