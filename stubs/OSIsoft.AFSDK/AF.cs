// Stand-in for the OSIsoft AF SDK (OSIsoft.AFSDK.dll), namespace OSIsoft.AF: the AF servers
// known here (PISystems, PISystem), their databases, and the keyed results and error lists
// that batch calls return. The servers are the folders of the store's AF folder (see AFStore).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF
{
    /// <summary>The AF servers known on this machine.</summary>
    public class PISystems : IEnumerable<PISystem>
    {
        public PISystems()
        {
            // Fails as the SDK does when it is not set up: here, when the store is not there.
            _ = AFStore.Root;
        }

        /// <summary>The AF server of that name, or null.</summary>
        public PISystem this[string name]
        {
            get
            {
                string folder = AFStore.Find(AFStore.Folders("AF"), name);
                return folder == null ? null : new PISystem(folder);
            }
        }

        public IEnumerator<PISystem> GetEnumerator() => AFStore.Folders("AF").Select(f => new PISystem(f)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An AF server.</summary>
    public class PISystem
    {
        private readonly string folder;

        internal PISystem(string folder)
        {
            this.folder = folder;
            Name = Path.GetFileName(folder);
        }

        public string Name { get; }

        public AFDatabases Databases => new AFDatabases(this, folder);
    }

    /// <summary>The databases of an AF server.</summary>
    public class AFDatabases : IEnumerable<AFDatabase>
    {
        private readonly PISystem system;
        private readonly string folder;

        internal AFDatabases(PISystem system, string folder)
        {
            this.system = system;
            this.folder = folder;
        }

        /// <summary>The database of that name, or null.</summary>
        public AFDatabase this[string name]
        {
            get
            {
                string file = AFStore.Find(Files(), name, true);
                return file == null ? null : new AFDatabase(system, file);
            }
        }

        private IEnumerable<string> Files() => Directory.GetFiles(folder, "*.xml");

        public IEnumerator<AFDatabase> GetEnumerator() => Files().Select(f => new AFDatabase(system, f)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An AF database: a tree of elements, read from its file when it is opened.</summary>
    public class AFDatabase
    {
        internal AFDatabase(PISystem system, string file)
        {
            PISystem = system;
            Name = Path.GetFileNameWithoutExtension(file);
            XElement root = XDocument.Load(file).Root;
            Elements = new AFElements(root.Elements("Element").Select(e => new AFElement(this, null, e)));
        }

        public string Name { get; }

        public PISystem PISystem { get; }

        /// <summary>The root elements; indexed by a path of element names ("Area\Pump").</summary>
        public AFElements Elements { get; }

        public string GetPath() => @"\\" + PISystem.Name + @"\" + Name;
    }

    /// <summary>What a batch lookup found, by key.</summary>
    public class AFKeyedResults<TKey, TObject>
    {
        public IDictionary<TKey, TObject> Results { get; } = new Dictionary<TKey, TObject>();
    }

    /// <summary>The items of a batch call that failed, each with its error.</summary>
    public class AFErrors<T>
    {
        public IDictionary<T, Exception> Errors { get; } = new Dictionary<T, Exception>();
    }
}
