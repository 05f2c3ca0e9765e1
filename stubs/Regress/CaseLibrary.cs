// Stand-in for the regression engine's case storage (Regress library, pRGLib) that
// RGAccessWrapper (ZaldeLinTools) drives: regression cases, each with named data sets, calculation
// options, scenarios and method slates, every one holding its fields by key. Cases are kept in a
// case library file beside the primary component library, rewritten after every change. The
// engine's numerics and catalogs are not here: see Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Regress
{
    /// <summary>The regression engine itself (fits, verification, data generation) is not available.</summary>
    public static class Engine
    {
        public const string NOT_AVAILABLE = "The regression engine is not available.";
    }

    [Serializable]
    public class CaseItem
    {
        public int Id;
        public string Name;
        public Hashtable Fields = new Hashtable();
    }

    [Serializable]
    public class RegressionCase : CaseItem
    {
        public Dictionary<string, List<CaseItem>> Items = new Dictionary<string, List<CaseItem>>();
        public int NextItemId = 1;
    }

    [Serializable]
    public class CaseLibrary
    {
        public const string DATASET = "DataSet", CALCOPT = "CalcOpt", SCENARIO = "Scenario", METHODSLATE = "MethodSlate";
        public const string FILE_EXTENSION = ".rgl";

        private static CaseLibrary instance;

        private List<RegressionCase> cases = new List<RegressionCase>();
        private int nextCaseId = 1;
        [NonSerialized] private string filePath;

        public static CaseLibrary Instance
        {
            get { return instance ?? (instance = new CaseLibrary()); }
        }

        /// <summary>Loads the case library of a component library, or starts it when there is none.</summary>
        public void Open(string libraryName, string folder)
        {
            string path = Path.Combine(folder, libraryName + FILE_EXTENSION);
            CaseLibrary loaded = File.Exists(path) ? (CaseLibrary)Read(path) : new CaseLibrary();
            cases = loaded.cases;
            nextCaseId = loaded.nextCaseId;
            filePath = path;
        }

        private static object Read(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return new BinaryFormatter().Deserialize(stream);
        }

        private static void Write(string path, object graph)
        {
            using (FileStream stream = File.Create(path))
                new BinaryFormatter().Serialize(stream, graph);
        }

        /// <summary>Writes the case library, when one is open.</summary>
        public void Save()
        {
            if (filePath != null)
                Write(filePath, this);
        }

        public IEnumerable<RegressionCase> Cases
        {
            get { return cases; }
        }

        /// <summary>Adds a case; returns its id, or -1 when the name is empty or taken.</summary>
        public int AddCase(string name)
        {
            if (string.IsNullOrEmpty(name) || cases.Any(c => c.Name == name))
                return -1;
            RegressionCase rc = new RegressionCase { Id = nextCaseId++, Name = name };
            cases.Add(rc);
            Save();
            return rc.Id;
        }

        public RegressionCase GetCase(int caseId)
        {
            RegressionCase rc = cases.FirstOrDefault(c => c.Id == caseId);
            if (rc == null)
                throw new ArgumentException("There is no regression case " + caseId + ".");
            return rc;
        }

        public void DeleteCase(int caseId)
        {
            cases.Remove(GetCase(caseId));
            Save();
        }

        /// <summary>Writes one case to a file of its own.</summary>
        public void ExportCase(int caseId, string path)
        {
            Write(path, GetCase(caseId));
        }

        /// <summary>Adds the case of an exported file under a new name; returns its id or -1.</summary>
        public int ImportCase(string name, string path)
        {
            RegressionCase rc = (RegressionCase)Read(path);
            if (string.IsNullOrEmpty(name) || cases.Any(c => c.Name == name))
                return -1;
            rc.Id = nextCaseId++;
            rc.Name = name;
            cases.Add(rc);
            Save();
            return rc.Id;
        }

        /// <summary>The items of one kind in a case, in the order they were added.</summary>
        public List<CaseItem> Items(int caseId, string kind)
        {
            RegressionCase rc = GetCase(caseId);
            List<CaseItem> items;
            if (!rc.Items.TryGetValue(kind, out items))
                rc.Items[kind] = items = new List<CaseItem>();
            return items;
        }

        /// <summary>Adds an item; returns its id, or -1 when the name is empty or taken.</summary>
        public int AddItem(int caseId, string kind, string name)
        {
            List<CaseItem> items = Items(caseId, kind);
            if (string.IsNullOrEmpty(name) || items.Any(i => i.Name == name))
                return -1;
            RegressionCase rc = GetCase(caseId);
            CaseItem item = new CaseItem { Id = rc.NextItemId++, Name = name };
            items.Add(item);
            Save();
            return item.Id;
        }

        public CaseItem GetItem(int caseId, string kind, int id)
        {
            CaseItem item = Items(caseId, kind).FirstOrDefault(i => i.Id == id);
            if (item == null)
                throw new ArgumentException("Case " + caseId + " has no " + kind + " " + id + ".");
            return item;
        }

        /// <summary>The item of that name, or null.</summary>
        public CaseItem FindItem(int caseId, string kind, string name)
        {
            return Items(caseId, kind).FirstOrDefault(i => i.Name == name);
        }

        public void DeleteItem(int caseId, string kind, int id)
        {
            Items(caseId, kind).Remove(GetItem(caseId, kind, id));
            Save();
        }
    }
}
