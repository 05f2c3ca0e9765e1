// Stand-in for the OSIsoft AF SDK (OSIsoft.AFSDK.dll), namespace OSIsoft.AF.Search: the search
// for the attributes of the elements whose name matches, in the query form
// Element:{Name:"pattern"} (* and ? are wildcards; case is ignored).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Search
{
    public class AFAttributeSearch : IDisposable
    {
        private readonly AFDatabase database;
        private readonly Regex elementName;

        public AFAttributeSearch(AFDatabase database, string name, string query)
        {
            this.database = database;
            Match match = Regex.Match(query, @"^\s*Element:\s*\{\s*Name:\s*""(.*)""\s*\}\s*$");
            if (!match.Success)
            {
                throw new FormatException("Unsupported attribute search query: " + query);
            }

            elementName = new Regex("^" + Regex.Escape(match.Groups[1].Value).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
        }

        /// <summary>How long a server may keep the search's results; each search here reads the store anew.</summary>
        public TimeSpan CacheTimeout { get; set; }

        /// <summary>The attributes (not their child attributes) of every matching element of the database.</summary>
        public IEnumerable<AFAttribute> FindAttributes()
        {
            return database.Elements.Descendants().Where(e => elementName.IsMatch(e.Name)).SelectMany(e => e.Attributes);
        }

        public void Dispose()
        {
        }
    }
}
