namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;


    using global::CsvHelper;
    using global::Ixvoto.Utilities;
    using global::Ixvoto.Utilities.DependencyContainer;
    using global::Ixvoto.Utilities.Env;
    using global::Ixvoto.Utilities.Logging;
    using global::Ixvoto.Utilities.Utilities;
    using global::SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
    using global::SimCentral.Server.Shared;
    using global::SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using global::SimCentral.Server.SimulationBuilding.Engineering.Utilities;
    using global::SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The Instance of External Data Manager
    /// </summary>
    public class ExternalDataManager : SimObject, IExternalDataManager
    {
        /// <summary>
        /// Set to null in PreDelete, so rename and update calls after deletion fail here.
        /// </summary>
        private SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation;

        private readonly ISystemEnvironment systemEnvironment;

        /// <summary>
        /// The installation-level global mappings between the units of measurements
        /// used in external data tags (e.g. tag values) and those in applications
        /// (e.g. a process simulation variable), before units conversion completes.
        /// This is a one-to-one mapping between external UOM and internal UOM, but
        /// which is typically a many-to-one mapping between tag UOMs and SimCentral UOMs.
        /// </summary>
        /// <remarks>
        /// This is loaded the first time <see cref="UOMMappings"/> is accessed. The file might not be
        /// there at the time the ctor is called but only loaded (at than point), but still cached.
        /// </remarks>
        private IReadOnlyDictionary<string, string> uomMappings;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalDataManager"/> class.
        /// </summary>
        /// <param name="owner">owner of the object</param>
        public ExternalDataManager(
            SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation owner)
            : this(owner, ServiceProvider.GetService<ISystemEnvironment>(ServiceProvider.Instance))
        {
        }

        /// <summary>
        /// Nothing in this class adds to this list; Add only passes the manager to the
        /// TagCollection constructor.
        /// </summary>
        private readonly Collection<ITagCollection> tagCollections = new Collection<ITagCollection>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalDataManager"/> class.
        /// </summary>
        /// <param name="owner">owner of the object</param>
        /// <param name="systemEnvironment">instance of a system environment</param>
        public ExternalDataManager(
            SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation owner,
            ISystemEnvironment systemEnvironment)
            : base(owner, "ExternalDataManager", ItemTypes.ExternalDataManager | ItemTypes.Global)
        {
            this.simulation = owner;
            this.systemEnvironment = systemEnvironment;
        }

        /// <summary>
        /// Gets the tag collections.
        /// </summary>
        /// <value>
        /// The tag collections.
        /// </value>
        public Collection<ITagCollection> TagCollections
        {
            get
            {
                return this.tagCollections;
            }
        }

        /// <summary>
        /// Gets the uom mappings.
        /// </summary>
        /// <value>
        /// The uom mappings.
        /// </value>
        public IReadOnlyDictionary<string, string> UOMMappings => this.uomMappings ?? (this.uomMappings = this.GetUOMMappingsDataFromCSV());

        /// <summary>
        /// Adds external data system tag mapping collection.
        /// </summary>
        public void Add()
        {
            TagCollection tag = new TagCollection(this, ServiceProvider.Instance, this.GetUniqueNameBasedOnName(this.tagCollections, "Tag Collection"));
            // Revision is bumped so the change to the set of collections is picked up.
            Revision++;
        }

        /// <summary>
        /// Updates external data manager with property collection given.
        /// </summary>
        /// <param name="tagCollectionId">id of the tag collection</param>
        /// <param name="propertyCollection">property collection</param>
        public void Update(long tagCollectionId, PropertyCollection propertyCollection)
        {
            // long.MaxValue is the id for the whole manager rather than one collection. The
            // "CheckAll" command is read only from the second property.
            if (tagCollectionId == long.MaxValue)
            {
                if (propertyCollection[1].Name == "CheckAll")
                {
                    foreach (ITagCollection tagCollection in this.tagCollections)
                    {
                        tagCollection.CheckTags();
                    }
                }
            }
            else
            {
                ITagCollection tagCollection = this.tagCollections.FirstOrDefault(s => s.ObjectId == tagCollectionId);
                if (tagCollection != null)
                {
                    this.UpdateTagCollection(propertyCollection, tagCollection);
                    // The collection's revision is bumped only when it was found and updated.
                    tagCollection.Revision++;
                }
                else
                {
                    LogUtilities.LogWarning("Tag collection not found for updating");
                }
            }
        }

        /// <summary>
        /// Updates the specified tag collection identifier.
        /// </summary>
        /// <param name="tagCollectionId">The tag collection identifier.</param>
        /// <param name="tagMappingId">The tag mapping identifier.</param>
        /// <param name="propertyCollection">The property collection.</param>
        public void Update(long tagCollectionId, long tagMappingId, PropertyCollection propertyCollection)
        {
            ITagCollection tagCollection = this.tagCollections.FirstOrDefault(s => s.ObjectId == tagCollectionId);
            if (tagCollection != null)
            {
                if (tagCollection.TagMappings.TryGetValue(tagMappingId, out var tagMapping))
                {
                    this.UpdateTagCollection(propertyCollection, tagMapping, tagCollection);
                    // Only the mapping's revision is bumped, not the collection's.
                    tagMapping.Revision++;
                }
                else
                {
                    LogUtilities.LogWarning("tag mapping Id not found = {0}", tagMappingId);
                }
            }
            else
            {
                LogUtilities.LogWarning("tag collection Id not found = {0}", tagCollectionId);
            }
        }

        /// <summary>
        /// Deletes the specified tag collection identifier.
        /// </summary>
        /// <param name="tagCollectionId">The tag collection identifier.</param>
        public void Delete(long tagCollectionId)
        {
            ITagCollection tagCollection = this.tagCollections.FirstOrDefault(s => s.ObjectId == tagCollectionId);
            if (tagCollection != null)
            {
                this.tagCollections.Remove(tagCollection);
                Revision++;
            }
            else
            {
                LogUtilities.LogWarning("Tag collection not found for deleting");
            }
        }

        /// <summary>
        /// Checks the variables parameters.
        /// </summary>
        public void CheckVariablesParameters()
        {
            foreach (ITagCollection tagCollection in this.tagCollections)
            {
                var needToUpdateTagCollection = false;
                var collection = tagCollection.TagMappings;
                // The status is refreshed only for collections that have at least one mapping.
                foreach (ITagMapping tagMapping in collection.Values)
                {
                    tagMapping.CheckVariableParameter();
                    needToUpdateTagCollection = true;
                }

                if (needToUpdateTagCollection)
                {
                    tagCollection.UpdateTagCollectionCheckStatus();
                }
            }
        }

        /// <summary>
        /// Copies the item.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="newName">The new name.</param>
        /// <returns>
        /// Copies the object.
        /// </returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Updates ExternalDataManager/Tag Collection units With the UOM after it's renamed.
        /// </summary>
        /// <param name="oldName">Old name.</param>
        /// <param name="newName">New name.</param>
        public void UpdateOnModelRename(string oldName, string newName)
        {
            if (string.IsNullOrEmpty(oldName))
            {
                return;
            }

            foreach (var item in this.TagCollections)
            {
                item.UpdateOnModelRename(oldName, newName);
            }
        }

        /// <summary>
        /// Updates ExternalDataManager/Tag items with new variable path after sim is renamed.
        /// </summary>
        public void UpdateOnSimRename()
        {
            foreach (ITagCollection item in this.TagCollections)
            {
                item.UpdateOnSimRename(this.simulation.MainFlowsheet);
            }
        }

        /// <summary>
        /// Gets a dictionary of UOM mappings from TagUOM to SimVarUOM when
        /// the CSV file exists, and is propely formatted.
        /// </summary>
        /// <returns>UOM mappings data from the csv file, or null if failed to read it.</returns>
        private IReadOnlyDictionary<string, string> GetUOMMappingsDataFromCSV()
        {
            // The mappings file is looked for in an "Extensions/OSIPIProvider" folder next to the
            // entry assembly.
            var externalDataUomFilePath = Path.Combine(Path.GetDirectoryName(this.systemEnvironment.GetEntryAssembly()), "Extensions", "OSIPIProvider", "External Data UOM Autocomplete.csv");
            Dictionary<string, string> uomMappingDictionary = null;

            try
            {
                if (!this.systemEnvironment.FileExists(externalDataUomFilePath))
                {
                    LogUtilities.LogWarning("TagUOM-SimVarUOM mappings file does not exist: {0}", externalDataUomFilePath);
                }
                else
                {
                    // The reader is built with no header handling, so the first record is read and
                    // checked by hand.
                    using (var reader = new CsvReader(new StreamReader(externalDataUomFilePath), CultureInfo.InvariantCulture, false))
                    {
                        reader.Read();
                        var headerRecord = reader.Context.Parser.Record;
                        // The header must be exactly "TagUOM,SimVariableUOM", case-sensitive. With
                        // any other header the method returns null, not an empty dictionary.
                        if (headerRecord.Length == 2 && headerRecord[0].Equals("TagUOM", StringComparison.Ordinal) && headerRecord[1].Equals("SimVariableUOM", StringComparison.Ordinal))
                        {
                            // Tag units are matched case-insensitively. A second row whose tag
                            // unit differs only in case makes Add throw; the catch below then
                            // returns whatever the dictionary already held.
                            uomMappingDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            while (reader.Read())
                            {
                                var recordColumns = reader.Context.Parser.Record;
                                // Rows that do not have exactly two non-empty columns are logged
                                // and skipped.
                                if (recordColumns.Length == 2 && recordColumns.All(a => !string.IsNullOrEmpty(a)))
                                {
                                    uomMappingDictionary.Add(recordColumns[0], recordColumns[1]);
                                }
                                else
                                {
                                    LogUtilities.LogWarning("Skipped adding UOM mapping for this invalid record: \"{0}\"", string.Join(",", recordColumns));
                                }
                            }
                        }
                        else
                        {
                            LogUtilities.LogWarning("Reading UOM mappings file failed, as it contains invalid header content: \"{0}\"", string.Join(",", headerRecord));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any read or parse error is logged and not rethrown, so callers see null or a
                // partly filled map.
                LogUtilities.LogWarning("Unable to read TagUOM-SimVarUOM mappings file: {0}", externalDataUomFilePath, e);
            }

            return uomMappingDictionary;
        }

        /// <summary>
        /// Updates tag collection based on given property collection
        /// </summary>
        /// <param name="propertyCollection">property collection</param>
        /// <param name="tagCollection">tag collection</param>
        private void UpdateTagCollection(PropertyCollection propertyCollection, ITagCollection tagCollection)
        {
            foreach (Property property in propertyCollection)
            {
                switch (property.Name)
                {
                    // Properties are applied in the order given; names not listed here are
                    // ignored.
                    case "Name":
                        this.UpdateTagCollectionName(tagCollection, property);
                        break;
                    case "Description":
                        UpdateTagCollectionDescription(tagCollection, property);
                        break;
                    case "Provider":
                        UpdateTagCollectionProvider(tagCollection, property);
                        break;
                    case "Server":
                        UpdateTagCollectionServer(tagCollection, property);
                        break;
                    case "AFRoot":
                        UpdateTagCollectionAFRoot(tagCollection, property);
                        break;
                    case "AllTagMappingsIncluded":
                        UpdateAllTagMappingsIncluded(tagCollection, property);
                        break;
                    case "StartDateTime":
                        UpdateTagCollectionStartDateTime(tagCollection, property);
                        break;
                    case "Span":
                        UpdateTagCollectionSpan(tagCollection, property);
                        break;
                    case "AlwaysUseCurrentDateTime":
                        UpdateTagCollectionAlwaysUseCurrentDateTime(tagCollection, property);
                        break;
                }
            }
        }

        /// <summary>
        /// Updates tag collection based on given property collection
        /// </summary>
        /// <param name="propertyCollection">propertyCollection</param>
        /// <param name="tagMapping">tagMapping</param>
        /// <param name="tagCollection">tagCollection</param>
        private void UpdateTagCollection(IEnumerable<Property> propertyCollection, ITagMapping tagMapping, ITagCollection tagCollection)
        {
            foreach (Property property in propertyCollection)
            {
                switch (property.Name)
                {
                    case "TagFullName":
                        // The check status is refreshed after changes to the tag or the variable,
                        // which can change whether the mapping resolves.
                        tagMapping.UpdateTag(property.Value.GetString());
                        tagCollection.UpdateTagCollectionCheckStatus();
                        break;
                    case "IsIncluded":
                        tagMapping.UpdateIsIncluded(property.Value.GetBoolean());
                        break;
                    case "VariablePrimaryKey":
                        GenericReference secondValue = new GenericReference(this.simulation, property.Value.GetString());
                        tagMapping.UpdateVariable(secondValue);
                        tagCollection.UpdateTagCollectionCheckStatus();
                        break;
                    case "Quality":
                        Quality temp;
                        // An unparseable quality leaves temp at the enum default, and that default
                        // is still applied.
                        Enum.TryParse(property.Value.GetString(), out temp);
        tagMapping.UpdateTag(temp);
                        break;
                    case "TagValue":
                        tagMapping.UpdateTag(property.Value.GetDouble());
                        break;
                    case "TagScreenedValue":
                        tagMapping.UpdateTagScreenedValue(property.Value.GetDouble());
                        break;
                    case "TagLastGoodValue":
                        tagMapping.UpdateTagLastGoodValue(property.Value.GetDouble());
                        break;
                    case "TagMinimumValue":
                        tagMapping.UpdateTagMinimumValue(property.Value.GetDouble());
                        break;
                    case "TagMaximumValue":
                        tagMapping.UpdateTagMaximumValue(property.Value.GetDouble());
                        break;
                    case "TagMinOutOfRange":
                        tagMapping.UpdateTagMinOutOfRange(property.Value.GetString());
                        break;
                    case "TagMaxOutOfRange":
                        tagMapping.UpdateTagMaxOutOfRange(property.Value.GetString());
                        break;
                    case "TagIfBadQuality":
                        tagMapping.UpdateTagIfBadQuality(property.Value.GetString());
                        break;
                    case "VarUOM":
                        tagMapping.UpdateUOM(property.Value.GetString());
                        break;
                }
            }
        }

        /// <summary>
        /// Updates tag collection with name
        /// </summary>
        /// <param name="tagCollection">tag collection</param>
        /// <param name="property">property</param>
        private void UpdateTagCollectionName(ITagCollection tagCollection, Property property)
        {
            // validate the new name before updating graphs names
            this.simulation.RenameValidation(this.tagCollections, tagCollection.Name, property.Value.GetString());

            // update the Name
            tagCollection.Name = property.Value.GetString();
        }

        /// <summary>
        /// Updates tag collection with description.
        /// </summary>
        /// <param name="tagCollection">tag collection</param>
        /// <param name="property">property</param>
        private static void UpdateTagCollectionDescription(ITagCollection tagCollection, Property property)
        {
            tagCollection.Description = property.Value.GetString();
        }

        /// <summary>
        /// Updates tag collection with provider.
        /// </summary>
        /// <param name="tagCollection">tag collection</param>
        /// <param name="property">property</param>
        private static void UpdateTagCollectionProvider(ITagCollection tagCollection, Property property)
        {
            ((IInternalTagCollection)tagCollection).Provider = (ExternalHistorianProviders)Enum.Parse(typeof(ExternalHistorianProviders), property.Value.GetString());
        }

        /// <summary>
        /// Updates tag collection with server.
        /// </summary>
        /// <param name="tagCollection">tag collection</param>
        /// <param name="property">property</param>
        private static void UpdateTagCollectionServer(ITagCollection tagCollection, Property property)
        {
            ((IInternalTagCollection)tagCollection).Server = property.Value.GetString();
        }

        /// <summary>
        /// Updates tag collection with AFRoot.
        /// </summary>
        /// <param name="tagCollection">tag collection</param>
        /// <param name="property">property</param>
        private static void UpdateTagCollectionAFRoot(ITagCollection tagCollection, Property property)
        {
            ((IInternalTagCollection)tagCollection).AFRoot = property.Value.GetString();
        }

        /// <summary>
        /// Updates tag collection.
        /// </summary>
        /// <param name="tagCollection">tag collection</param>
        /// <param name="property">property</param>
        private static void UpdateAllTagMappingsIncluded(ITagCollection tagCollection, Property property)
        {
            ((IInternalTagCollection)tagCollection).AllTagMappingsIncluded = bool.Parse(property.Value.GetString());
        }

        /// <summary>
        /// Updates tag collection with startDateTime.
        /// </summary>
        /// <param name="tagCollection">tag collection</param>
        /// <param name="property">property</param>
        private static void UpdateTagCollectionStartDateTime(ITagCollection tagCollection, Property property)
        {
            ((IInternalTagCollection)tagCollection).StartDateTime = property.Value.GetString().ParseInvariantToUniversal(tagCollection.StartDateTime);
        }

        /// <summary>
        /// Updates tag collection with span.
        /// </summary>
        /// <param name="tagCollection">tag collection</param>
        /// <param name="property">property</param>
        private static void UpdateTagCollectionSpan(ITagCollection tagCollection, Property property)
        {
            ((IInternalTagCollection)tagCollection).Span = property.Value.GetString().ParseInvariant(tagCollection.Span);
        }

        /// <summary>
        /// Updates tag collection with AlwaysUseCurrentDatetime.
        /// </summary>
        /// <param name="tagCollection">tag collection</param>
        /// <param name="property">property</param>
        private static void UpdateTagCollectionAlwaysUseCurrentDateTime(ITagCollection tagCollection, Property property)
        {
            ((IInternalTagCollection)tagCollection).AlwaysUseCurrentDateTime = bool.Parse(property.Value.GetString());
        }

        public override void PreDelete()
        {
            base.PreDelete();
            // The simulation is released and the collections cleared after the base deletion steps
            // have run.
            this.simulation = null;
            tagCollections.Clear();
        }
    }
}
