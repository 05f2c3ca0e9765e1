namespace SimCentral.Server.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Xml;
    using System.Xml.Linq;
    using Ixvoto.RuleEngine.RulesFramework;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using Repository = SimCentral.Server.Utilities.Repository;
    using SimCentral.Server.Repository.Interfaces;

    /// <summary>
    /// A repository for SimulationMetadatas. It implements the ISimulationPropertiesRepository interface.
    /// The class is thread safe by locking all access sections. The class is not made singleton,
    /// but it can be enforced with creating statically in the calling code.
    /// </summary>
    [Export(typeof(ISimulationPropertiesRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationPropertiesRepository : ISimulationPropertiesRepository, IDisposable
    {
        private const string MetadataFileName = "SimsMetadata.xml";

        private readonly INamingRuleFactory namingRuleFactory;

        private Dictionary<string, ISimulationProperties> simulationMetadatas = new Dictionary<string, ISimulationProperties>();
        private readonly object syncRoot = new object();
        private ISimulationPropertiesIO propertiesIo;
        private string folder;
        private string metaDataFile;

        private bool disposed;

        /// <summary>
        /// Creates a new repository that needs to be initialized.
        /// </summary>
        /// <param name="namingRuleFactory"></param>
        public SimulationPropertiesRepository(INamingRuleFactory namingRuleFactory)
        {
            // The folder and propertiesIo stay unset until ConstructObject or Initialize is
            // called.
            this.namingRuleFactory = namingRuleFactory;
        }

        /// <summary>
        /// Creates a new repository already initialized with value from the passed environment.
        /// </summary>
        /// <param name="environment"></param>
        /// <param name="propertiesIo"></param>
        /// <param name="namingRuleFactory"></param>
        [ImportingConstructor]
        public SimulationPropertiesRepository(IRepositoryEnvironment environment, ISimulationPropertiesIO propertiesIo, INamingRuleFactory namingRuleFactory)
        {
            this.namingRuleFactory = namingRuleFactory;
            this.ConstructObject(environment, propertiesIo);
        }

        /// <inheritdoc />
        public void ConstructObject(IRepositoryEnvironment environment, ISimulationPropertiesIO propertiesIoParam)
        {
            if (environment == null)
            {
                throw new ArgumentNullException("environment");
            }

            if (string.IsNullOrWhiteSpace(environment.SimDirectory))
            {
                throw new ArgumentException("Environment is not initialize properly", "environment");
            }

            if (propertiesIoParam == null)
            {
                throw new ArgumentNullException("propertiesIoParam");
            }

            this.folder = environment.SimDirectory;
            // The catalogue file lives inside the simulation folder. It does not end in ".simx",
            // so it is never counted as a simulation.
            this.metaDataFile = Path.Combine(this.folder, MetadataFileName);

            this.propertiesIo = propertiesIoParam;
        }

        /// <inheritdoc />
        public bool Exists()
        {
            lock (this.syncRoot)
            {
                return this.propertiesIo.Exists(this.metaDataFile);
            }
        }

        /// <inheritdoc />
        public void Add(ISimulationProperties simulationMetadata)
        {
            lock (this.syncRoot)
            {
                // A name already present is left unchanged and nothing is saved.
                if (this.simulationMetadatas.TryAdd(simulationMetadata.Name, simulationMetadata))
                {
                    this.Save();
                }
            }
        }

        /// <inheritdoc />
        public void Update(ISimulationProperties simulationMetadata)
        {
            lock (this.syncRoot)
            {
                // The change date is always overwritten with the current UTC time. Missing names
                // are inserted rather than rejected.
                simulationMetadata.Modified = DateTime.UtcNow;
                this.simulationMetadatas[simulationMetadata.Name] = simulationMetadata;
                this.Save();
            }
        }

        /// <inheritdoc />
        public void Move(string oldName, string newName)
        {
            lock (this.syncRoot)
            {
                // Throws KeyNotFoundException when oldName is absent, before anything changes. If
                // newName already exists, the old entry is dropped and the existing newName entry
                // is kept unchanged.
                ISimulationProperties oldSimulationProperties = this.simulationMetadatas[oldName];
                this.simulationMetadatas.Remove(oldName);

                if (!this.simulationMetadatas.ContainsKey(newName))
                {
                    // The name changes; creator, creation and change dates and description are
                    // carried over.
                    var newSimulationMetadata = new Repository.SimulationProperties(newName, oldSimulationProperties.Creator, oldSimulationProperties.Created)
                        { Modified = oldSimulationProperties.Modified, Description = oldSimulationProperties.Description };

                    this.simulationMetadatas.Add(newName, newSimulationMetadata);
                }

                this.Save();
            }
        }

        /// <summary>
        /// Saves the simulation metadata to file.
        /// </summary>
        internal virtual void Save()
        {
            this.propertiesIo.Save(this.metaDataFile, this.simulationMetadatas);
        }

        /// <inheritdoc />
        public IEnumerable<ISimulationProperties> Simulations
        {
            // Returns a copy of the values taken under the lock, like All.
            get { lock (this.syncRoot) { return this.simulationMetadatas.Values.ToList(); } }
        }

        /// <inheritdoc />
        public void Initialize(ISimulationRepository rep, IRepositoryEnvironment environment)
        {
            if (rep == null)
            {
                throw new ArgumentNullException("rep");
            }

            if (environment == null)
            {
                throw new ArgumentNullException("environment");
            }

            lock (this.syncRoot)
            {
                if (this.simulationMetadatas != null)
                {
                    this.simulationMetadatas.Clear();
                }

                this.folder = environment.SimDirectory;
                this.metaDataFile = Path.Combine(this.folder, MetadataFileName);

                // Loading comes before refreshing, so the file catalogue stands unless the refresh
                // condition asks for a rebuild. The lock is re-entrant, so the nested locks in
                // RefreshCollection do not block.
                this.LoadFromFile();
                this.RefreshCollection();
            }
        }

        /// <inheritdoc />
        public void RefreshCollection()
        {
            lock (this.syncRoot)
            {
                ICollection<string> simFiles;

                if (!this.TryGetSimulationMetadataCollectionForRefresh(out simFiles))
                {
                    return;
                }

                // The catalogue is cleared first so that entries for deleted files do not survive
                // the rebuild.
                this.simulationMetadatas.Clear();
                this.ProcessSimulationFilesActual(simFiles, (s) => ReadFields(s));
                this.Save();
            }
        }

        /// <summary>
        /// Extracted mainly for testing purposes, so that the file system does not need to be consulted.
        /// </summary>
        /// <param name="simFiles">The sim files.</param>
        /// <param name="readFields">The read fields.</param>
        internal void ProcessSimulationFilesActual(IEnumerable<string> simFiles,
            Func<string, IReadOnlyDictionary<string, string>> readFields)
        {
            // Matching here ignores case, so names ending in ".simx" in any case are
            // read. A file whose readFields gives null (an unreadable one) is skipped.
            this.ProcessSimulationFiles(simFiles.Where(s => s.EndsWith(".simx", StringComparison.OrdinalIgnoreCase)).ToDictionary(file => file, readFields));
        }

        /// <inheritdoc />
        public bool TryGetSimulationMetadataCollectionForRefresh(out ICollection<string> simFiles)
        {
            lock (this.syncRoot)
            {
                // The list of files in the directory.
                IEnumerable<string> tmpFiles = this.GetSimulationFiles();

                {
                    // Enumerate, but only keep files that end in .simx
                    simFiles = tmpFiles.Where(item => item.EndsWith(".simx", StringComparison.OrdinalIgnoreCase)).ToList();
                }

                // Rebuild is needed when there are no files, the catalogue is empty, or the counts
                // differ. Only counts are compared, so 4 files against 3 entries returns true and
                // 3 against 3 returns false whatever the names are.
                return (this.simulationMetadatas != null) && ((simFiles.Count == 0) || (this.simulationMetadatas.Count == 0) || (simFiles.Count != this.simulationMetadatas.Count));
            }
        }

        /// <summary>
        /// Gets the simulation files.
        /// </summary>
        /// <returns>The simulation files as a collection of strings, or an empty collection if not available.</returns>
        internal IEnumerable<string> GetSimulationFiles()
        {
            // Empty list in case of exceptions.
            string[] tmpFiles = new string[0];

            try
            {
                // A missing or unreadable folder yields zero files. That makes the refresh
                // rebuild, which saves an empty catalogue.
                if (Directory.Exists(this.folder))
                {
                    tmpFiles = Directory.GetFiles(this.folder, "*.simx");
                }
            }
            catch (IOException ex)
            {
                LogUtilities.WriteLine(ex.ToString());
            }
            catch (SecurityException ex)
            {
                LogUtilities.WriteLine(ex);
            }

            return tmpFiles;
        }

        /// <inheritdoc />
        public void ProcessSimulationFiles(
            IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> files)
        {
            lock (this.syncRoot)
            {
                foreach (KeyValuePair<string, IReadOnlyDictionary<string, string>> pair in files)
                {
                    string fileName = pair.Key;
                    IReadOnlyDictionary<string, string> fields = pair.Value;
                    // "Name" is always present and never null after ReadFieldsActual. An entry is
                    // kept only when its stored name equals the file name without extension,
                    // compared case-sensitively: "Foo.simx" with Name "Foo" is kept, with Name
                    // "Bar" it is skipped.
                    if ((fields != null) &&
                        (Path.GetFileNameWithoutExtension(fileName) == fields["Name"]))
                    {
                        this.AddMetadata(fields);
                    }
                }
            }
        }

        private static IReadOnlyDictionary<string, string> ReadFields(string file)
        {
            try
            {
                // FileShare.Read lets other readers open the file at the same time.
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return ReadFieldsActual(stream);
                }
            }
            catch (Exception e)
            {
                LogUtilities.LogWarning(e);
                // An unreadable file yields no fields and is skipped by ProcessSimulationFiles.
                return null;
            }
        }

        /// <summary>
        /// For unit testing purposes
        /// </summary>
        /// <param name="fileStream">The file stream.</param>
        /// <returns>The matching fields.</returns>
        internal static IReadOnlyDictionary<string, string> ReadFieldsActual(Stream fileStream)
        {
            var fields = new Dictionary<string, string>
            {
                { "Name", null },
                { "Creator", null },
                { "Created", null },
                { "Modified", null },
                { "Description", null },
            };

            try
            {
                ReadFieldsFromStream(fileStream, fields);
            }
            catch (XmlException e)
            {
                LogUtilities.LogWarning(e);
            }

            // Nulls become empty strings, so callers can index and compare without null checks.
            // After an XmlException the fields found so far are still returned.
            return fields.ToDictionary(s => s.Key, s => s.Value ?? string.Empty);
        }

        /// <summary>
        /// Reads the fields.
        /// </summary>
        /// <param name="fileStream">The file stream.</param>
        /// <param name="fields">The fields.</param>
        private static void ReadFieldsFromStream(Stream fileStream, Dictionary<string, string> fields)
        {
            using (XmlReader reader = XmlReader.Create(fileStream))
            {
                reader.MoveToContent();
                while (reader.Read())
                {
                    // Only the root and its direct children are inspected. Nested elements with
                    // the same names are ignored.
                    if ((reader.NodeType == XmlNodeType.Element) && (reader.Depth <= 1))
                    {
                        string name = reader.Name;
                        // Fields not found before this element stay null and become empty strings.
                        if (name == "References")
                        {
                            // Stop early when the root element is read
                            break;
                        }

                        if (name == "Library")
                        {
                            // A library is not a simulation file so it is safe to stop early
                            return;
                        }

                        string storedValueSlot;
                        if (fields.TryGetValue(name, out storedValueSlot))
                        {
                            // The first occurrence of a field wins; later duplicates are not read.
                            if (storedValueSlot == null)
                            {
                                fields[name] = ReadTagValue(reader);
                            }
                        }

                        if (fields.All(s => s.Value != null))
                        {
                            // Stop trying to find more information to bail early
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the tag value.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The tag value or an empty string.</returns>
        private static string ReadTagValue(XmlReader reader)
        {
            string value = null;
            // ReSharper disable once MergeConditionalExpression
            using (XmlReader subtree = reader.ReadSubtree())
            {
                subtree.MoveToContent();
                if (XNode.ReadFrom(subtree) is XElement xel)
                {
                    value = xel.Value;
                }
            }

            string returnValue = value ?? string.Empty;
            return returnValue;
        }

        /// <summary>
        /// Adds the metadata.
        /// </summary>
        /// <param name="fields">The fields to look in for data.</param>
        private void AddMetadata(IReadOnlyDictionary<string, string> fields)
        {
            // Ignore if not conform to name rule
            if (this.namingRuleFactory.GetSimulationNameRule().Validate(fields["Name"]).IsValid)
            {
                Repository.SimulationProperties sim = CreateSimulationProperties(fields);
                sim.Description = fields["Description"];
                // Add throws ArgumentException if the name is already in the catalogue.
                this.simulationMetadatas.Add(sim.Name, sim);
            }
            else
            {
                LogUtilities.LogError("Simulation '{0}' is not added to the metadata as the name is invalid.", fields["Name"]);
            }
        }

        private static Repository.SimulationProperties CreateSimulationProperties(IReadOnlyDictionary<string, string> fields)
        {
            // Unparseable or empty text falls back to the current time. DateTime.TryParse uses the
            // current culture, and a value without a zone is treated as local before conversion to
            // UTC.
            DateTime created = DateTime.TryParse(fields["Created"], out DateTime convertedCreated)
                    ? convertedCreated.ToUniversalTime()
                    : DateTime.UtcNow;

            var sim = new Repository.SimulationProperties(fields["Name"], fields["Creator"], created)
            {
                Modified = DateTime.TryParse(fields["Modified"], out DateTime convertedModified)
                        ? convertedModified.ToUniversalTime()
                        : DateTime.UtcNow,
            };

            return sim;
        }

        /// <inheritdoc />
        public void Delete(string name)
        {
            lock (this.syncRoot)
            {
                this.simulationMetadatas.Remove(name);
                this.Save();
            }
        }

        /// <inheritdoc/>
        public Collection<ISimulationProperties> All
        {
            get
            {
                lock (this.syncRoot)
                {
                    // A copy is taken so that callers can enumerate after the lock is released.
                    Dictionary<string, ISimulationProperties>.ValueCollection values = this.simulationMetadatas.Values;
                    Collection<ISimulationProperties> returnValue =
                        new Collection<ISimulationProperties>(values.ToList());
                    return returnValue;
                }
            }
        }

        #region Dispose methods

        /// <summary>
        /// Deletes the metadata file.
        /// </summary>
        /// <param name="disposing">A param that specifies whether this is called from object consumers or functionality within this class.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Return if this object has already been called for dispose.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // Release managed resources.
                try
                {
                    // Disposing removes the catalogue file from disk. An IOException is swallowed;
                    // any other exception propagates and leaves the object not marked disposed.
                    if (this.propertiesIo.Exists(this.metaDataFile))
                    {
                        this.propertiesIo.Delete(this.metaDataFile);
                    }
                }
                catch (IOException)
                {
                }
            }

            // Specifies that this object has already been disposed.
            this.disposed = true;
        }

        /// <summary>
        /// Member of IDisposable that performs common tasks related to freeing, releasing or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Call the class-specific finalize... method.
            // (It's virtual and will be executed the most-derived implementation.)
            this.Dispose(true);

            // Take object off of the finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Loads the simulation metadata from file.
        /// </summary>
        private void LoadFromFile()
        {
            try
            {
                // Each failure below leaves an empty catalogue, so the following refresh sees a
                // count of zero and rebuilds from the files. The file-specific exceptions must
                // stay before IOException because they derive from it.
                this.simulationMetadatas = this.propertiesIo.Load(this.metaDataFile);
            }
            catch (DirectoryNotFoundException ex)
            {
                this.simulationMetadatas = new Dictionary<string, ISimulationProperties>();
                LogUtilities.WriteLine(ex);
            }
            catch (FileNotFoundException ex)
            {
                this.simulationMetadatas = new Dictionary<string, ISimulationProperties>();
                LogUtilities.WriteLine(ex);
            }
            catch (IOException ex)
            {
                this.simulationMetadatas = new Dictionary<string, ISimulationProperties>();
                LogUtilities.WriteLine(ex);
            }
            catch (SecurityException ex)
            {
                this.simulationMetadatas = new Dictionary<string, ISimulationProperties>();
                LogUtilities.WriteLine(ex);
            }
            catch (XmlException ex)
            {
                this.simulationMetadatas = new Dictionary<string, ISimulationProperties>();
                LogUtilities.WriteLine(ex);
            }
        }

        /// <inheritdoc />
        public ISimulationProperties GetSimulationMetadata(string simName, string creator = null, DateTime createdDateTime = default)
        {
            // Only creates an object; nothing is looked up or added. The default createdDateTime
            // is DateTime.MinValue.
            ISimulationProperties properties = new Repository.SimulationProperties(simName, creator, createdDateTime);
            return properties;
        }
    }
}
