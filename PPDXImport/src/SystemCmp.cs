/*
 * Loads the tab-separated component data file into two static lookup tables, one keyed by alias
 * and one by CAS number, and builds Component objects from them on request. A row with a name in
 * its first column starts a new entry. A row whose first column is blank adds each nonblank cell
 * as a further alias of the latest entry. ReadCmpFile must run before any lookup, and Reset clears
 * the tables and the loaded flag.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PPDXImport
{
    /// <summary>
    /// Although this is a struct, its alias list is a shared reference, so every copy stored in the
    /// dictionaries sees aliases added later through Add.
    /// </summary>
    struct CmpEntry
    {
        internal string name;
        internal int libid;
        internal string formula;
        internal Casn casno;
        internal List<string> aliases;

        internal CmpEntry(string name, int libid, string alias, string formula, Casn casno)
        {
            this.name = name;
            this.libid = libid;
            this.formula = formula;
            this.casno = casno;
            this.aliases = new List<string>();
            this.aliases.Add(alias);
        }

        internal void Add(string alias)
        {
            this.aliases.Add(alias);
        }
    }

    public class SystemCmp
    {
        //There are two dictionaries - one for each lookup key type (name or CASNO).  
        //Each dictionary contains unique components so CmpEntry.name and CasNo can be used to cross-reference between dictionaries.

        internal static bool cmpRead = false;  //so it's only read once per session, even if multiple PPDX files are imported

        internal static Dictionary<string, CmpEntry> aliasDictionary;
        internal static Dictionary<string, CmpEntry> casnoDictionary;

        public static void Reset()
        {
            cmpRead = false;
            aliasDictionary = null;
            casnoDictionary = null;
        }

        internal static bool ReadCmpFile(StreamReader cmpFile)
        {
            aliasDictionary = new Dictionary<string, CmpEntry>();
            casnoDictionary = new Dictionary<string, CmpEntry>();

            string line;
            string name = "";
            string alias = "";
            string formula = "";
            Casn casno = new Casn();
            int libid = 0;
            // Starts with an empty alias list so that continuation rows before the first named row
            // do not fail.
            CmpEntry cmp = new CmpEntry { aliases = new List<string>() };

            cmpFile.ReadLine();  //first 2 lines are headings
            cmpFile.ReadLine();
            while ((line = cmpFile.ReadLine()) != null)
            {
                string[] data = line.Split('\t');
                if (!string.IsNullOrWhiteSpace(data[0]))
                {
                    name = data[0];
                    // Column 2 is not read. A row with fewer than six cells or a non-integer
                    // second cell throws instead of returning false.
                    libid = int.Parse(data[1]);
                    alias = data[3];
                    formula = data[4];
                    casno = (Casn)data[5];
                    cmp = new CmpEntry(name, libid, alias, formula, casno);
                    // Indexer assignment lets a later duplicate alias or CAS number replace the
                    // earlier entry without error.
                    aliasDictionary[alias] = cmp;
                    casnoDictionary[(string)casno] = cmp;
                }
                else
                {
                    foreach (string nextToken in line.Split('\t'))
                    {
                        if (!string.IsNullOrWhiteSpace(nextToken))
                        {
                            cmp.Add(nextToken);
                            aliasDictionary[nextToken] = cmp;
                        }
                    }
                }
            }
            return true;
        }

        internal static Component LookupByName(string key)
        {
            return Lookup(aliasDictionary, key);
        }

        internal static Component LookupByCasNo(string key)
        {
            return Lookup(casnoDictionary, key);
        }

        /// <summary>
        /// Returns null for an unknown key. The returned component shares the entry's alias list
        /// rather than a copy of it.
        /// </summary>
        private static Component Lookup(Dictionary<string, CmpEntry> dict, string key)
        {
            if (!dict.ContainsKey(key))
            {
                return null;
            }

            return new Component()
            {
                Matched = true,
                LibNum = dict[key].libid,
                SourceLine = 0,
                PpdxName = "",
                SsiFullName = dict[key].name,
                SsiAliasNames = dict[key].aliases,
                Formula = dict[key].formula,
                CasNum = dict[key].casno
            };
        }
    }
}
