/*
 * Links a model variable reference, kept by a ReferenceManager, to a historian tag inside its
 * owning tag collection. Data coming from the server flows through ParseEntity into this mapping's
 * properties and into its Tag object. Edits go the other way: the Update helpers call Update,
 * which builds a one-property entity in GetUpdatedEntity and sends it with SendEntityData. The Tag
 * is either a placeholder created from a full name or an instance reused from the collection or
 * from another mapping. Because instances can be shared, changes made to a Tag can reach every
 * mapping that holds it. Several inherited members are unsupported and throw.
 */
namespace SimCentral.Client.DataConnector.Model.Model
{
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;
    using NextGenServices.Proxy.ISimSessionService;
    using Newtonsoft.Json;
    using SimCentral.Client.DataConnector.Model.Resources;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.DataMarshaling;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using static SimCentral.Client.DataServices.Helpers.CommonConstants;
    using UowServices = NextGenServices.Proxy.ISimSessionService.SimSessionService;

    public class TagMapping : SimObjectEntity, ITagMapping, IInternalTagMapping
    {
        /// <summary>
        /// A single Marshaler for the TagMapping type, shared by every instance through
        /// EntityMarshaler.
        /// </summary>
        private static readonly Marshaler TagMappingMarshaler = new Marshaler(typeof(TagMapping));
        private TagMappingStatus status;
        private string errorMessage;
        private bool isIncluded;
        private string varUOM;
        private double? tagScreenedValue;
        private double? tagLastGoodValue;
        private string tagIfBadQuality;
        private double? tagMinimumValue;
        private double? tagMaximumValue;
        private string tagMinOutOfRange;
        private string tagMaxOutOfRange;
        /// <summary>
        /// Holds the reference name, type, object and engineering type. VariablePrimaryKey,
        /// ReferencesType, ReferenceObject and VariableEngType read and write through it rather
        /// than through fields of their own.
        /// </summary>
        private readonly ReferenceManager referenceManager;
        private object serverValue;

        public TagMapping(ITagCollection owner, string name)
            : base(owner, name, "TagMapping")
        {
            this.referenceManager = new ReferenceManager(this);
        }

        [MarshalKey]
        public TagMappingStatus Status
        {
            get => this.status;
            set => this.SetProperty(ref this.status, value);
        }

        [MarshalKey]
        public string ErrorMessage
        {
            get => this.errorMessage;
            set => this.SetProperty(ref this.errorMessage, value);
        }

        [MarshalKey]
        public bool IsIncluded
        {
            get => this.isIncluded;

            set => this.SetProperty(ref this.isIncluded, value);
        }

        public ITag Tag { get; private set; }

        [MarshalKey]
        public string VariablePrimaryKey
        {
            get => this.referenceManager.ReferenceName;

            // Unlike the SetProperty setters, this setter raises PropertyChanged on every set,
            // even when the value is unchanged, because the value lives in the reference manager.
            // ReferencesType and ReferenceObject follow the same pattern.
            set
            {
                this.referenceManager.ReferenceName = value;
                this.OnPropertyChanged(nameof(this.VariablePrimaryKey));
            }
        }


        [MarshalKey]
        public string VarUOM
        {
            get => this.varUOM;
            set
            {
                this.SetProperty(ref this.varUOM, value);
            }
        }

        [MarshalKey]
        public double? TagScreenedValue
        {
            get => this.tagScreenedValue;
            set => this.SetProperty(ref this.tagScreenedValue, value);
        }

        [MarshalKey]
        public double? TagLastGoodValue
        {
            get => this.tagLastGoodValue;
            set => this.SetProperty(ref this.tagLastGoodValue, value);
        }

        [MarshalKey]
        public string TagIfBadQuality
        {
            get => this.tagIfBadQuality;
            set => this.SetProperty(ref this.tagIfBadQuality, value);
        }

        [MarshalKey]
        public string TagMinOutOfRange
        {
            get => this.tagMinOutOfRange;
            set => this.SetProperty(ref this.tagMinOutOfRange, value);
        }

        [MarshalKey]
        public string TagMaxOutOfRange
        {
            get => this.tagMaxOutOfRange;
            set => this.SetProperty(ref this.tagMaxOutOfRange, value);
        }

        [DependsOn("Tags")]
        public IEnumerable<string> Tags
        {
            // Returns the names of all tags in the owning collection, worked out afresh on each
            // read. The cast holds because the constructor only accepts an ITagCollection owner.
            get => ((ITagCollection)this.Owner).Tags.Select(c => c.Name);
        }

        [MarshalKey]
        public double? TagMinimumValue
        {
            get => this.tagMinimumValue;
            set => this.SetProperty(ref this.tagMinimumValue, value);
        }

        [MarshalKey]
        public double? TagMaximumValue
        {
            get => this.tagMaximumValue;
            set => this.SetProperty(ref this.tagMaximumValue, value);
        }

        /// <summary>
        /// Tagged with the marshal key Value rather than its own name. The Value property below
        /// returns this same object.
        /// </summary>
        [MarshalKey("Value")]
        public object ServerValue
        {
            get => this.serverValue;
            set => this.SetProperty(ref this.serverValue, value);
        }

        public string ReferencesType
        {
            get => this.referenceManager.ReferenceType;

            set
            {
                this.referenceManager.ReferenceType = value;
                this.OnPropertyChanged(nameof(this.ReferencesType));
            }
        }

        [MarshalKey]
        public IReferenceObject ReferenceObject
        {
            get => this.referenceManager.ReferenceObject;

            set
            {
                this.referenceManager.ReferenceObject = value;
                this.OnPropertyChanged(nameof(this.ReferenceObject));
            }
        }

        public EngineeringType VariableEngType
        {
            get
            {
                return this.referenceManager.VariableEngType;
            }
        }

        public bool IsStale { get; set; }

        public bool IsError { get; set; }

        public bool ServerFixed { get; set; }

        public BadgeColor BadgeColor { get; set; }

        public SolvedStatusReason SolvedStatus { get; set; }

        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // Reading OwnerCollection always throws. The owning collection is reached through
                // Owner, cast to ITagCollection, instead.
                throw new NotSupportedException("TagMapping doesn’t support OwnerCollection property");
            }
        }

        /// <summary>
        /// Boolean and double item messages are not handled by a mapping; both overrides always
        /// throw NotSupportedException.
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            throw new NotSupportedException();
        }

        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            throw new NotSupportedException();
        }

        public Task<bool> UpdateReferenceObject(IDictionary<string, string> strings, IDictionary<string, double> doubles, IDictionary<string, bool> bools, IDictionary<string, int> ints)
        {
            // Hands the four typed dictionaries to the reference manager with the unit of work
            // marked as owned by the user, and returns that manager's task.
            return this.referenceManager.GenerateUowAndSendToUpdateReferenceObject(strings, doubles, bools, ints, UowOwner.User);
        }

        /// <summary>
        /// Method to find the index value of the reference attribute VariablePrimaryKey
        /// </summary>
        /// <returns>Ex: For the reference Extruder.Device[3], it will return 3</returns>
        public string GetReferenceArrayElementName()
        {
            string referenceArrayElementNumber = string.Empty;
            // Only the text after the last dot is searched. For Extruder.Device[3] that text is
            // Device[3]: '[' is at 6 and ']' at 8, so length is 2 and Substring(7, 1) gives 3. For
            // Device[12], ']' is at 9, so Substring(7, 2) gives 12. With no '[', or with '[' as
            // the first character, the result stays empty.
            string lastPartOfReferenceName = this.VariablePrimaryKey.Split('.').Last();
            int startIndex = lastPartOfReferenceName.LastIndexOf('[');
            if (startIndex > 0)
            {
                int length = lastPartOfReferenceName.LastIndexOf(']') - startIndex;
                referenceArrayElementNumber = lastPartOfReferenceName.Substring(startIndex + 1, length - 1);
            }

            return referenceArrayElementNumber;
        }

        protected override Marshaler EntityMarshaler => TagMappingMarshaler;

        public ReferenceManager ReferenceManager
        {
            get
            {
                return this.referenceManager;
            }
        }

        protected override ushort GetEntitySourceId()
        {
            return (ushort)Source.TagMapping;
        }

        public bool IsLoading { get; set; }

        /// <summary>
        /// Parses Abstract entity
        /// </summary>
        /// <param name="entityParser">Abstract entity</param>
        protected override void ParseEntity(EntityParser entityParser)
        {
            // Each step changes a value only when the entity carries the matching property, so a
            // partial entity leaves everything else untouched. Tag fields are processed only when
            // the entity names a tag. UpdateTagNames runs first so that a TagFullName in the same
            // entity creates or swaps the Tag before the PI point and value steps write into it.
            UpdateTagMappingStatus(entityParser);
            UpdateTagUOM(entityParser);
            UpdateTagScreenedValue(entityParser);
            UpdateTagLastGoodValue(entityParser);
            UpdateTagMaxAndMinValue(entityParser);
            if (entityParser.IsPropertyExist("TagName") || entityParser.IsPropertyExist("TagFullName"))
            {
                UpdateTagNames(entityParser);
                UpdatePIPointData(entityParser);
                UpdateTagData(entityParser);
            }

            void UpdateTagNames(EntityParser ar)
            {
                // The full name decides which Tag instance this mapping holds. The short name is
                // then written onto that instance, replacing the placeholder Name that was copied
                // from the full name.
                if (ar.TryGetPropertyValue<string>("TagFullName", out var tagFullName))
                {
                    this.UpdateOrCreatePlaceholderTag(tagFullName);
                }

                if (ar.TryGetPropertyValue<string>("TagName", out var tagName))
                {
                    // The cast requires this.Tag to be a concrete Tag. Since the instance may be
                    // shared, the new name shows in every mapping that holds it.
                    if (tagName != this.Tag?.Name)
                    {
                        ((Tag)this.Tag).Name = tagName;
                        this.OnPropertyChanged(nameof(this.Tag));
                    }
                }
            }

            void UpdatePIPointData(EntityParser @as)
            {
                if (@as.TryGetPropertyValue<string>("PIPointName", out var piPointName))
                {
                    ((Tag)this.Tag).PIPointName = piPointName;
                    this.OnPropertyChanged(nameof(this.Tag));
                }

                if (@as.TryGetPropertyValue<string>("PIPointUOM", out var piPointUOM))
                {
                    ((Tag)this.Tag).PIPointUOM = piPointUOM;
                    this.OnPropertyChanged(nameof(this.Tag));
                }
            }

            void UpdateTagData(EntityParser at)
            {
                if (at.TryGetPropertyValue<string>("UOM", out var uom))
                {
                    ((Tag)this.Tag).UOM = uom;
                    this.OnPropertyChanged(nameof(this.Tag));
                }

                if (at.TryGetPropertyValue<string>("Quality", out var quality))
                {
                    ((Tag)this.Tag).VQT.Quality = (Quality)Enum.Parse(typeof(Quality), quality);
                    this.OnPropertyChanged(nameof(this.Tag));
                }

                if (at.TryGetPropertyValue<double>("TagValue", out var tagValue))
                {
                    ((Tag)this.Tag).VQT.Value = tagValue;
                    this.OnPropertyChanged(nameof(this.Tag));
                }
            }
        }

        private void UpdateTagUOM(EntityParser entityParser)
        {
            if (entityParser.TryGetPropertyValue<string>("VarUOM", out var varUom))
            {
                // A non-null unit is converted to its display name for the server type of the
                // referenced object; that type is null when there is no reference object. A null
                // unit is stored as null.
                this.VarUOM = this.VarUOM = varUom != null ? BaseUomConverter.GetUOMDisplayName(this.ReferenceObject?.ServerObjectType, varUom) : varUom;
            }
        }

        private void UpdateTagScreenedValue(EntityParser entityParser)
        {
            // For this and the other numeric readers below, a missing key leaves the current value
            // as it is.
            if (entityParser.TryGetPropertyValue<double?>("TagScreenedValue", out var value))
            {
                this.TagScreenedValue = value;
            }
        }

        private void UpdateTagLastGoodValue(EntityParser entityParser)
        {
            if (entityParser.TryGetPropertyValue<double?>("TagLastGoodValue", out var value))
            {
                this.TagLastGoodValue = value;
            }
        }

        private void UpdateTagMaxAndMinValue(EntityParser entityParser)
        {
            if (entityParser.TryGetPropertyValue<double?>("TagMaximumValue", out var maximumValue))
            {
                this.TagMaximumValue = maximumValue;
            }

            if (entityParser.TryGetPropertyValue<double?>("TagMinimumValue", out var minimumValue))
            {
                this.TagMinimumValue = minimumValue;
            }
        }

        private void UpdateTagMappingStatus(EntityParser entityParser)
        {
            if (entityParser.TryGetPropertyValue<string>("Status", out var value))
            {
                // The text must match a TagMappingStatus member name, because Enum.Parse throws on
                // any other text.
                this.Status = (TagMappingStatus)Enum.Parse(typeof(TagMappingStatus), value);
            }
        }

        /// <summary>
        /// Method to update model property and persist data to the Simulation and similar simobjects on all server(s)
        /// </summary>
        /// <param name="propertyNameField">Proprty model name</param>
        /// <param name="propertyValueField">Value to be updated</param>
        /// <param name="clientId">Client ID that originated this update</param>
        /// <returns>True if operation succeeds, False otherwise</returns>
        public Task<bool> Update(string propertyNameField, object propertyValueField = null, string clientId = null)
        {
            // Stays null when propertyNameField matches none of the cases, and the assertion below
            // then fails.
            UowServices.Entity updatedEntity = null;

            switch(propertyNameField)
            {
                case "IsIncluded":
                case "VariablePrimaryKey":
                case "ReferencesType":
                case "VarUOM":
                case "TagIfBadQuality":
                case "TagMinOutOfRange":
                case "TagMaxOutOfRange":
                case "Quality":
                case "TagFullName":
                    // Text properties must arrive non-null. A Quality value arrives as the enum
                    // and is sent as its member name, which ParseEntity later reads back with
                    // Enum.Parse.
                    AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
                    updatedEntity = this.GetUpdatedEntity(propertyNameField, propertyValueField.ToString());
                    break;

                case "TagMinimumValue":
                case "TagMaximumValue":
                case "TagScreenedValue":
                case "TagLastGoodValue":
                case "TagValue":
                    // A cleared number (null) is sent as the text of double.NaN rather than being
                    // left out. ToString follows the current culture, so 1.5 is sent as 1,5 under
                    // a culture that uses a decimal comma. A TagValue that arrives as a string
                    // from SetValue or UpdateTagValue passes through unchanged.
                    if (propertyValueField == null)
                    {
                        propertyValueField = double.NaN;
                    }
                    updatedEntity = this.GetUpdatedEntity(propertyNameField, propertyValueField.ToString());
                    break;
            }

            AssertUtilities.IsNotNull(updatedEntity);
            return this.SendEntityData(updatedEntity);
        }

        public void UpdateOrCreatePlaceholderTag(string tagFullName)
        {
            var tagCollection = (ITagCollection)this.Owner;
            // With no Tag yet, a placeholder is created whose Name and FullName both equal the
            // full name; a later TagName from the server replaces the Name. If a Tag is already
            // present, the local UpdateTagFullName swaps it or renames it.
            if (this.Tag == null)
            {
                this.Tag = new Tag() { FullName = tagFullName, Name = tagFullName };
                this.OnPropertyChanged(nameof(this.Tag));
            }
            else
            {
                UpdateTagFullName(tagFullName, tagCollection);
            }

            void UpdateTagFullName(string @as, ITagCollection tagCollection)
            {
                // Nothing changes when the full name is already the same.
                if (this.Tag.FullName != @as)
                {
                    // is already existing tag?
                    var existingTag = tagCollection.Tags.FirstOrDefault(at => at.FullName == @as);
                    // A tag the collection already lists takes priority over a tag held by another
                    // mapping. The current instance is renamed in place only when neither matches,
                    // and since instances can be shared, that rename reaches every mapping that
                    // holds it.
                    if (existingTag != null)
                    {
                        this.Tag = existingTag;
                        this.OnPropertyChanged(nameof(this.Tag));
                        return;
                    }

                    // is already existing tag mapping?
                    var existingTagMapping = tagCollection.TagMappings.FirstOrDefault(au => au.Tag != null && au.Tag.FullName == @as);
                    if (existingTagMapping != null)
                    {
                        this.Tag = existingTagMapping.Tag;
                        this.OnPropertyChanged(nameof(this.Tag));
                        return;
                    }

                    // it's just  our place holder set to the actual tag full name
                    this.Tag.FullName = @as;
                    this.OnPropertyChanged(nameof(this.Tag));
                }
            }
        }

        public void UpdateTagFullName(string tagFullName)
        {
            var tagCollection = (ITagCollection)this.Owner;
            // The full name is sent unless the collection uses the OSIPI provider and the name is
            // exactly its non-empty AFRoot, compared ordinally and case-sensitively. For any other
            // provider, or for a different name, Update is called.
            if (tagCollection.Provider != ExternalHistorianProviders.OSIPI
                || string.IsNullOrEmpty(tagCollection.AFRoot)
                || !tagCollection.AFRoot.Equals(tagFullName, StringComparison.Ordinal))
            {
                // Neither this call nor the helpers below await the task from Update, so each
                // helper returns before the send finishes.
                this.Update(propertyNameField: "TagFullName", propertyValueField: tagFullName);
            }
        }

        public void UpdateQuality(Quality quality)
        {
            this.Update(propertyNameField: "Quality", propertyValueField: quality);
        }

        public void UpdateTagValue(string tagValue)
        {
            // The string goes unchanged to the numeric TagValue case; a null string is sent as NaN
            // text.
            this.Update(propertyNameField: "TagValue", propertyValueField: tagValue);
        }

        public void UpdateTagScreenedValue(double? screenedValue)
        {
            // The numeric helpers pass null straight on, and Update turns it into NaN text.
            this.Update(propertyNameField: "TagScreenedValue", propertyValueField: screenedValue);
        }

        public void UpdateTagLastGoodValue(double? lastGoodValue)
        {
            this.Update(propertyNameField: "TagLastGoodValue", propertyValueField: lastGoodValue);
        }

        public void UpdateTagMaximumValue(double? maximumValue)
        {
            this.Update(propertyNameField: "TagMaximumValue", propertyValueField: maximumValue);
        }

        public void UpdateTagMinimumValue(double? minimumValue)
        {
            this.Update(propertyNameField: "TagMinimumValue", propertyValueField: minimumValue);
        }

        public void UpdateTagIfBadQuality(string tagIfBadQualityValue)
        {
            // The three text helpers hit the non-null assertion in Update when given null.
            this.Update(propertyNameField: "TagIfBadQuality", propertyValueField: tagIfBadQualityValue);
        }

        public void UpdateTagMinOutOfRange(string tagMinOutOfRangeValue)
        {
            this.Update(propertyNameField: "TagMinOutOfRange", propertyValueField: tagMinOutOfRangeValue);
        }

        public void UpdateTagMaxOutOfRange(string tagMaxOutOfRangeValue)
        {
            this.Update(propertyNameField: "TagMaxOutOfRange", propertyValueField: tagMaxOutOfRangeValue);
        }

        /// <summary>
        /// Method to Get updated entity ready to call send entity data
        /// </summary>
        /// <param name="propertyNameField">Name of the property</param>
        /// <param name="propertyValueField">Value of the property</param>
        /// <returns>Update Entity</returns>
        protected override UowServices.Entity GetUpdatedEntity(string propertyNameField, string propertyValueField)
        {
                     // The handle is keyed by the simulation's ObjectId under the TagMapping
                     // source, the same source GetEntitySourceId returns. Two properties both
                     // named Id follow: the owning collection's ObjectId first and this mapping's
                     // ObjectId second, so only their position tells them apart. The changed
                     // property comes last and is always typed STRING, whatever its value.
                     UowServices.Entity updatedEntity = new UowServices.Entity()
                     {
                         handleField = new UowServices.SourceHandle()
                         {
                             sourceIdField = (ushort)Source.TagMapping,
                             keyField = new UowServices.Value() { dataTypeField = UowServices.ValueDataType.ID, itemField = this.Sim.ObjectId },
                         },
                         propertiesField = new[]
                         {
                    new UowServices.Property { nameField = "Id", valueField = new UowServices.Value { dataTypeField = UowServices.ValueDataType.ID, itemField = this.Owner.ObjectId, } },
                    new UowServices.Property { nameField = "Id", valueField = new UowServices.Value { dataTypeField = UowServices.ValueDataType.ID, itemField = this.ObjectId, } },
                    new UowServices.Property { nameField = propertyNameField, valueField = new UowServices.Value { dataTypeField = UowServices.ValueDataType.STRING, itemField = propertyValueField, } },
                         },
                     };

            return updatedEntity;
        }

        /// <summary>
        /// The last value, quality and time read for the mapped tag.
        /// </summary>
        public VQTTag VQT => this.Tag?.VQT;

        /// <summary>
        /// The unit of the mapped tag.
        /// </summary>
        public string UOM => this.Tag?.UOM;

        public string TagName => this.Tag?.Name;

        /// <summary>
        /// A value written to the mapping goes to the tag's value.
        /// </summary>
        public string Key => "TagValue";

        public object Value => this.ServerValue;

        public string Category => this.ReferencesType;

        /// <summary>
        /// Each read builds a new TagMappingHistoryData for this mapping.
        /// </summary>
        public TagMappingHistoryData HistoryData => new TagMappingHistoryData(this);

        public Task<bool> SetValue(string value, IClientDataAccess clientDataAccess)
        {
            // Goes through Update with Key, which is TagValue, so the text is sent as is and null
            // becomes NaN text.
            return this.Update(this.Key, value);
        }

        /// <summary>
        /// The unit of the mapped tag's PI point.
        /// </summary>
        public string PIPointUOM => this.Tag?.PIPointUOM;
    }
}
