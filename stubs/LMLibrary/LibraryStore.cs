// Stand-in for the native LM component library (LibMaint/LibFile/LibSearch) behind TDM's
// LMDataAccess: an open library file with its banks, components, component data, binary banks,
// access protection, XML import/export of components and CMP component lists. Every change is
// written to the file at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace LMLibrary
{
    /// <summary>Errors of the library, with the text the native library reported.</summary>
    [Serializable]
    public class LMException : Exception
    {
        public LMException(string message) : base(message) { }

        /// <summary>Remoting hands the error on to a remote caller (RemoteTDM's LMWrapper).</summary>
        protected LMException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    public class LibraryStore
    {
        /// <summary>Protection levels: none, password to modify, password to read and modify.</summary>
        public const int PASS_NONE = 0, PASS_MODIFY = 1, PASS_READANDMODIFY = 2;

        /// <summary>
        /// Keys of a component's data, which TDMAccess's LMDataAccess and RemoteTDM's LMAccessWrapper
        /// both read and write: the fixed-property array, one temperature-dependent correlation
        /// (TEMPDEP_KEY and its index) and the property groups.
        /// </summary>
        public const string FIXED_KEY = "FIXED", TEMPDEP_KEY = "TEMPDEP:", COSTALD_KEY = "COSTALD",
            RACKETT_KEY = "RACKETT", ALPHA_KEY = "ALPHA", UNIFAC_KEY = "UNIFAC";

        /// <summary>
        /// The bank types the library knows, by category: pure-component and pure-property
        /// banks, binary interaction banks, group contribution banks.
        /// </summary>
        public static readonly string[] UnaryBankTypes = { "PURECOMP", "ALPHA", "COSTALD", "PENELOUX" },
            BinaryBankTypes = { "NRTL", "NRTLLL", "UNIQUAC", "WILSON", "VANLAAR", "MARGULES", "HENRY", "EOS-KIJ" },
            GroupBankTypes = { "UNIFAC" };

        private static readonly XmlSerializer fileSerializer = new XmlSerializer(typeof(LibraryFile));
        private static readonly XmlSerializer exportSerializer = new XmlSerializer(typeof(ComponentExport));

        private LibraryFile lib;
        private string importError = "";

        public string FilePath { get; private set; }
        public bool IsWritable { get; private set; }
        public int ProtectionLevel { get { return lib.Protection.Level; } }
        public int LibraryType { get { return lib.LibraryType; } }
        /// <summary>The id the next added component takes when it asks for none.</summary>
        public int NextCompId { get { return lib.NextCompId; } }

        private LibraryStore(string path, LibraryFile lib, bool writable)
        {
            FilePath = path;
            this.lib = lib;
            IsWritable = writable;
        }

        /// <summary>Writes a new, empty, unprotected library, replacing any file at the path.</summary>
        public static void Create(string path)
        {
            new LibraryStore(path, new LibraryFile(), true).Save();
        }

        /// <summary>
        /// Opens a library. A password is needed to write a protected library, and to read one
        /// protected against reading.
        /// </summary>
        public static LibraryStore Open(string path, string password, bool forWriting)
        {
            if (!File.Exists(path))
                throw new LMException("The library file " + path + " does not exist.");
            LibraryFile lib = Read<LibraryFile>(fileSerializer, path);
            if (lib == null || lib.Format != LibraryFile.FORMAT)
                throw new LMException("The file " + path + " is not a library file.");
            int level = lib.Protection.Level;
            if ((level == PASS_READANDMODIFY || (level == PASS_MODIFY && forWriting))
                && HashPassword(password, lib.Protection.Salt) != lib.Protection.Hash)
                throw new LMException("Password does not match: the library " + path + " is protected.");
            return new LibraryStore(path, lib, forWriting);
        }

        private static T Read<T>(XmlSerializer serializer, string path) where T : class
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                    return serializer.Deserialize(stream) as T;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private void Save()
        {
            if (!IsWritable)
                throw new LMException("The library " + FilePath + " is open for reading only.");
            using (FileStream stream = File.Create(FilePath))
                fileSerializer.Serialize(stream, lib);
        }

        private static string HashPassword(string password, string salt)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + "\n" + (password ?? ""))));
        }

        /// <summary>Sets the protection level and its password; PASS_NONE removes protection.</summary>
        public bool setPassword(string password, int level)
        {
            if (level < PASS_NONE || level > PASS_READANDMODIFY || (level != PASS_NONE && string.IsNullOrEmpty(password)))
                return false;
            Protection protection = new Protection { Level = level };
            if (level != PASS_NONE)
            {
                byte[] salt = new byte[16];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                    rng.GetBytes(salt);
                protection.Salt = Convert.ToBase64String(salt);
                protection.Hash = HashPassword(password, protection.Salt);
            }
            lib.Protection = protection;
            Save();
            return true;
        }

        #region Banks

        private static bool Same(string a, string b)
        {
            return string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }

        // The library knows the UNIQUAC liquid-liquid bank type under two spellings.
        private static bool SameType(string a, string b)
        {
            return Same(a, b) || (Same(a, "UNIQLL") || Same(a, "UNIQUACLL")) && (Same(b, "UNIQLL") || Same(b, "UNIQUACLL"));
        }

        private Bank FindBank(string dbType, string dbName)
        {
            return lib.Banks.FirstOrDefault(b => SameType(b.Type, dbType) && Same(b.Name, dbName));
        }

        private Bank GetBank(string dbType, string dbName)
        {
            Bank bank = FindBank(dbType, dbName);
            if (bank == null)
                throw new LMException("The library has no " + dbType + " bank " + dbName + ".");
            return bank;
        }

        /// <summary>Names of the banks of one type, in the order they were added.</summary>
        public ArrayList getDatabanks(string dbType)
        {
            return new ArrayList(lib.Banks.Where(b => SameType(b.Type, dbType)).Select(b => b.Name).ToArray());
        }

        /// <summary>The bank types the library holds.</summary>
        public ArrayList GetLMBankTypeList()
        {
            return new ArrayList(lib.Banks.Select(b => b.Type.ToUpper()).Distinct().ToArray());
        }

        public short getBankFormat(string dbType, string dbName)
        {
            return GetBank(dbType, dbName).Format;
        }

        public bool AddBank(string type, string name, short bankFormat)
        {
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(name) || FindBank(type, name) != null)
                return false;
            lib.Banks.Add(new Bank { Type = type.Trim().ToUpper(), Name = name.Trim().ToUpper(), Format = bankFormat });
            Save();
            return true;
        }

        public bool DeleteBank(string type, string name)
        {
            Bank bank = FindBank(type, name);
            if (bank == null)
                return false;
            lib.Banks.Remove(bank);
            Save();
            return true;
        }

        #endregion

        #region Components

        /// <summary>
        /// The keys of a component: its alias may list several, separated by commas, the first
        /// being its main alias.
        /// </summary>
        private static string[] Keys(string alias)
        {
            return (alias ?? "").Split(',');
        }

        /// <summary>The component that has any of the keys, or null.</summary>
        private Component FindComponent(Bank bank, string alias)
        {
            return bank.Components.FirstOrDefault(c => Keys(c.Alias).Any(k => Keys(alias).Any(a => Same(k, a))));
        }

        private Component GetComponent(string dbType, string dbName, string alias)
        {
            Component comp = FindComponent(GetBank(dbType, dbName), alias);
            if (comp == null)
                throw new LMException("The bank " + dbName + " has no component " + alias + ".");
            return comp;
        }

        /// <summary>The components of a bank, in the order they were added.</summary>
        public List<Component> getComponents(string dbType, string dbName)
        {
            return new List<Component>(GetBank(dbType, dbName).Components);
        }

        /// <summary>The component with the alias, or null.</summary>
        public Component getComponent(string dbType, string dbName, string alias)
        {
            return FindComponent(GetBank(dbType, dbName), alias);
        }

        /// <summary>Id of the component with this alias in any bank, or -1.</summary>
        public int getCompID(string alias)
        {
            Component comp = lib.Banks.SelectMany(b => b.Components).FirstOrDefault(c => Keys(c.Alias).Any(k => Same(k, alias)));
            return comp == null ? -1 : comp.Id;
        }

        /// <summary>
        /// Adds a component to a bank. An id of 0 or less, or one another component has, takes
        /// the next free id.
        /// </summary>
        public bool addUserComponent(string dbName, string dbType, string alias, string fullName, int casNum, int idNum, string formula)
        {
            Bank bank = GetBank(dbType, dbName);
            if (string.IsNullOrEmpty(alias) || FindComponent(bank, alias) != null)
                return false;
            bank.Components.Add(new Component
            {
                Id = AssignId(idNum),
                Alias = alias.Trim(),
                Name = fullName,
                Formula = formula,
                CasNo = casNum
            });
            Save();
            return true;
        }

        private int AssignId(int wanted)
        {
            bool taken = lib.Banks.SelectMany(b => b.Components).Any(c => c.Id == wanted);
            int id = (wanted > 0 && !taken) ? wanted : lib.NextCompId;
            lib.NextCompId = Math.Max(lib.NextCompId, id + 1);
            return id;
        }

        public bool Delete(string type, string name, string compKey)
        {
            Bank bank = GetBank(type, name);
            Component comp = FindComponent(bank, compKey);
            if (comp == null)
                return false;
            bank.Components.Remove(comp);
            Save();
            return true;
        }

        /// <summary>Gives a component another id, unless another component has it.</summary>
        public bool setCompId(string dbType, string dbName, string alias, int id)
        {
            Component comp = GetComponent(dbType, dbName, alias);
            if (comp.Id != id && lib.Banks.SelectMany(b => b.Components).Any(c => c.Id == id))
                return false;
            comp.Id = id;
            lib.NextCompId = Math.Max(lib.NextCompId, id + 1);
            Save();
            return true;
        }

        /// <summary>
        /// Copies an entry of a bank of another library (or of this one) into a bank of the same
        /// type here: a component's data, or a binary entry, keyed by the target keys. A
        /// component missing here is added with the source's name, formula and CAS number; a
        /// binary entry replaces the one with the same keys.
        /// </summary>
        public void CopyEntry(LibraryStore source, string dbType, string srcBank, string[] srcKey, string targetBank, string[] targetKey)
        {
            Bank from = source.GetBank(dbType, srcBank), to = GetBank(dbType, targetBank);
            if (srcKey.Length == 1)
            {
                Component comp = source.GetComponent(dbType, srcBank, srcKey[0]);
                Component here = FindComponent(to, targetKey[0]);
                if (here == null)
                {
                    to.Components.Add(here = new Component { Id = AssignId(comp.Id), Alias = targetKey[0].Trim(), Name = comp.Name, Formula = comp.Formula, CasNo = comp.CasNo, Phase = comp.Phase });
                }
                here.Data = comp.Data.Select(d => new DataItem { Key = d.Key, Type = d.Type, Values = (double[])d.Values.Clone() }).ToList();
            }
            else
            {
                BinaryEntry entry = FindEntry(from, srcKey);
                if (entry == null)
                    throw new LMException("The bank " + srcBank + " has no entry " + string.Join(":", srcKey) + ".");
                BinaryEntry old = FindEntry(to, targetKey);
                if (old != null)
                    to.Entries.Remove(old);
                to.Entries.Add(new BinaryEntry { Keys = targetKey.Select(k => k.Trim()).ToArray(), Data = entry.Data.Select(d => new DataItem { Key = d.Key, Type = d.Type, Values = (double[])d.Values.Clone() }).ToList() });
            }
            Save();
        }

        public int getCompPhaseInfo(string dbName, string dbType, string alias)
        {
            return GetComponent(dbType, dbName, alias).Phase;
        }

        public bool setCompPhaseInfo(string dbName, string dbType, string alias, int phaseId)
        {
            GetComponent(dbType, dbName, alias).Phase = phaseId;
            Save();
            return true;
        }

        /// <summary>The values stored under the key, or null.</summary>
        public double[] GetData(string dbType, string dbName, string alias, string key)
        {
            DataItem item = GetComponent(dbType, dbName, alias).Data.FirstOrDefault(d => d.Key == key);
            return item == null ? null : (double[])item.Values.Clone();
        }

        /// <summary>Stores the values under the key; null removes them.</summary>
        public void SetData(string dbType, string dbName, string alias, string key, double[] values)
        {
            SetItem(GetComponent(dbType, dbName, alias).Data, key, values);
            Save();
        }

        /// <summary>Sets the values under the key, where the key stands (a new key goes last); null removes them.</summary>
        private static DataItem SetItem(List<DataItem> data, string key, double[] values)
        {
            int at = data.FindIndex(d => d.Key == key);
            if (values == null)
            {
                if (at >= 0)
                    data.RemoveAt(at);
                return null;
            }
            DataItem item = new DataItem { Key = key, Values = (double[])values.Clone() };
            if (at >= 0)
                data[at] = item;
            else
                data.Add(item);
            return item;
        }

        #endregion

        #region Binary banks

        private BinaryEntry FindEntry(Bank bank, string[] compNames)
        {
            return bank.Entries.FirstOrDefault(e => e.Keys.Length == compNames.Length
                && e.Keys.Zip(compNames, Same).All(x => x));
        }

        /// <summary>Adds an entry with no data keyed by the components, unless the bank has one.</summary>
        public void createEmptyObject(string dbType, string dbName, string[] compNames)
        {
            Bank bank = GetBank(dbType, dbName);
            if (FindEntry(bank, compNames) == null)
                bank.Entries.Add(new BinaryEntry { Keys = compNames.Select(c => c.Trim()).ToArray() });
            Save();
        }

        /// <summary>The keys of every entry of a binary bank.</summary>
        public ArrayList getBinaryComponents(string dbType, string dbName)
        {
            return new ArrayList(GetBank(dbType, dbName).Entries.Select(e => (string[])e.Keys.Clone()).ToArray());
        }

        /// <summary>The attribute values of the entry keyed by the components, or null.</summary>
        public double[] getBinaryData(string dbType, string dbName, string[] compNames, string attrName)
        {
            BinaryEntry entry = FindEntry(GetBank(dbType, dbName), compNames);
            DataItem item = entry == null ? null : entry.Data.FirstOrDefault(d => Same(d.Key, attrName));
            return item == null ? null : (double[])item.Values.Clone();
        }

        /// <summary>
        /// Sets element pos of an attribute array of the given length (type 0 integer, 1 real),
        /// making the entry and the array as needed; elements not yet set hold nullValue.
        /// </summary>
        public void setBinaryData(string dbType, string dbName, string[] compNames, string attrName, short type, int pos, int length, double d, double nullValue)
        {
            Bank bank = GetBank(dbType, dbName);
            BinaryEntry entry = FindEntry(bank, compNames);
            if (entry == null)
            {
                entry = new BinaryEntry { Keys = compNames.Select(c => c.Trim()).ToArray() };
                bank.Entries.Add(entry);
            }
            double[] values = getBinaryData(dbType, dbName, compNames, attrName) ?? new double[0];
            int old = values.Length;
            Array.Resize(ref values, Math.Max(length, pos + 1));
            for (int i = old; i < values.Length; i++)
                values[i] = nullValue;
            values[pos] = d;
            SetItem(entry.Data, attrName, values).Type = type;
            Save();
        }

        /// <summary>
        /// The attributes the entries of a bank type hold, in order of first appearance, each as
        /// name, type code and the longest array length; and the most keys an entry has.
        /// </summary>
        public List<DataItem> getBankTypeInfo(string dbType, out short keyCount)
        {
            List<DataItem> attrs = new List<DataItem>();
            keyCount = 0;
            foreach (BinaryEntry entry in lib.Banks.Where(b => SameType(b.Type, dbType)).SelectMany(b => b.Entries))
            {
                keyCount = (short)Math.Max(keyCount, entry.Keys.Length);
                foreach (DataItem item in entry.Data)
                {
                    DataItem attr = attrs.FirstOrDefault(a => Same(a.Key, item.Key));
                    if (attr == null)
                        attrs.Add(attr = new DataItem { Key = item.Key, Type = item.Type, Values = new double[0] });
                    if (item.Values.Length > attr.Values.Length)
                        attr.Values = new double[item.Values.Length];
                }
            }
            return attrs;
        }

        public bool DeleteBinary(string type, string name, string[] compKey)
        {
            Bank bank = GetBank(type, name);
            BinaryEntry entry = FindEntry(bank, compKey);
            if (entry == null)
                return false;
            bank.Entries.Remove(entry);
            Save();
            return true;
        }

        #endregion

        #region XML import and export

        public bool ExportComponentToXML(string dbType, string dbName, string compName, string outPath)
        {
            Bank bank = GetBank(dbType, dbName);
            Component comp = GetComponent(dbType, dbName, compName);
            ComponentExport export = new ComponentExport
            {
                BankType = bank.Type,
                BankName = bank.Name,
                Component = new ExportedComponent
                {
                    Number = comp.Id, Name = comp.Name, Formula = comp.Formula, Phase = comp.Phase,
                    CasNum = comp.CasNo > 0 ? comp.CasNo.ToString() : "", Aliases = comp.Alias.Replace(",", " ")
                },
                Data = comp.Data
            };
            using (FileStream stream = File.Create(outPath))
                exportSerializer.Serialize(stream, export);
            return true;
        }

        /// <summary>
        /// Adds the component of an exported file to a bank of this library. On failure the
        /// reason is kept for GetImportError.
        /// </summary>
        public bool ImportComponentFromXML(string inpPath, string targetDBName, string dbType)
        {
            importError = "";
            ComponentExport export = File.Exists(inpPath) ? Read<ComponentExport>(exportSerializer, inpPath) : null;
            if (export == null || export.Format != LibraryFile.FORMAT || export.Component == null)
            {
                importError = inpPath + " is not an exported component.";
                return false;
            }
            Bank bank = FindBank(dbType, targetDBName);
            if (bank == null)
            {
                importError = "The library has no " + dbType + " bank " + targetDBName + ".";
                return false;
            }
            ExportedComponent c = export.Component;
            string alias = string.Join(",", (c.Aliases ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            if (alias.Length == 0 || FindComponent(bank, alias) != null)
            {
                importError = "The bank " + targetDBName + " already holds " + alias + ".";
                return false;
            }
            int cas;
            bank.Components.Add(new Component
            {
                Id = AssignId(c.Number), Alias = alias, Name = c.Name, Formula = c.Formula, Phase = c.Phase,
                CasNo = int.TryParse((c.CasNum ?? "").Replace("-", ""), out cas) ? cas : 0, Data = export.Data
            });
            Save();
            return true;
        }

        public string GetImportError()
        {
            return importError;
        }

        #endregion

        #region CMP files

        /// <summary>
        /// Writes the component list of a bank: two heading lines, then one tab-separated row per
        /// component with full name, id, row index, alias, formula and CAS number; a component's
        /// further keys follow on a row of their own with an empty first column.
        /// </summary>
        public bool CreateCMPFile(string dbType, string dbName, string cmpFilePath)
        {
            List<Component> comps = getComponents(dbType, dbName);
            using (StreamWriter writer = new StreamWriter(cmpFilePath))
            {
                writer.WriteLine("Components of " + dbType + " bank " + dbName + " in " + Path.GetFileName(FilePath));
                writer.WriteLine("FULLNAME\tID\tINDEX\tALIAS\tFORMULA\tCASN");
                for (int i = 0; i < comps.Count; i++)
                {
                    string[] keys = Keys(comps[i].Alias);
                    writer.WriteLine(string.Join("\t", comps[i].Name, comps[i].Id, i, keys[0], comps[i].Formula, FormatCas(comps[i].CasNo)));
                    if (keys.Length > 1)
                        writer.WriteLine("\t" + string.Join("\t", keys.Skip(1)));
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the thermo's support file of a pure-component bank, the component list the
        /// simulation server reads from the user libraries (LIB.BANK.cmp is the bank LIB:BANK): a
        /// format line "1", a heading, then one tab-separated row per component with alias, phases
        /// (VL, S, LS or VLS), full name, formula, CAS number and two empty columns; a component's
        /// further keys follow on a row of their own with an empty first column.
        /// </summary>
        public void CreateSupportFile(string dbType, string dbName, string cmpFilePath)
        {
            using (StreamWriter writer = new StreamWriter(cmpFilePath))
            {
                writer.WriteLine("1");
                writer.WriteLine("ALIAS\tPHASE\tFULLNAME\tFORMULA\tCASN\tBETA\tVCCORR");
                foreach (Component comp in getComponents(dbType, dbName))
                {
                    string[] keys = Keys(comp.Alias);
                    string phases = comp.Phase == 4 ? "S" : comp.Phase == 6 ? "LS" : comp.Phase == 7 ? "VLS" : "VL";
                    writer.WriteLine(string.Join("\t", keys[0], phases, comp.Name, comp.Formula, FormatCas(comp.CasNo), "", ""));
                    if (keys.Length > 1)
                        writer.WriteLine("\t" + string.Join("\t", keys.Skip(1)));
                }
            }
        }

        private static string FormatCas(int casNo)
        {
            string digits = casNo.ToString();
            return casNo <= 0 || digits.Length < 5 ? "" : digits.Substring(0, digits.Length - 3) + "-" + digits.Substring(digits.Length - 3, 2) + "-" + digits.Substring(digits.Length - 1);
        }

        /// <summary>
        /// The alias of the first component of a CMP file whose filterField column (FULLNAME,
        /// ALIAS, FORMULA or CASN) equals one of the values, ignoring case; "" when none does.
        /// </summary>
        public static string GetAliasNameFromCMP(string cmpFilePath, string filterField, ArrayList filterValueList)
        {
            string[] lines = File.ReadAllLines(cmpFilePath);
            if (lines.Length < 2)
                return "";
            int column = Array.FindIndex(lines[1].Split('\t'), h => Same(h, filterField));
            if (column < 0)
                return "";
            foreach (object value in filterValueList)
                foreach (string line in lines.Skip(2))
                {
                    string[] fields = line.Split('\t');
                    if (fields.Length > Math.Max(column, 3) && value != null && Same(fields[column], value.ToString()))
                        return fields[3];
                }
            return "";
        }

        /// <summary>Id and alias of every component with this CAS number ("71-43-2" or "71432").</summary>
        public ArrayList GetCompIdAliasFromCasn(string casNumber)
        {
            ArrayList found = new ArrayList();
            string digits = (casNumber ?? "").Replace("-", "").Trim();
            foreach (Component comp in lib.Banks.SelectMany(b => b.Components))
                if (comp.CasNo > 0 && comp.CasNo.ToString() == digits)
                    found.Add(new object[] { comp.Id, comp.Alias });
            return found;
        }

        #endregion
    }
}
