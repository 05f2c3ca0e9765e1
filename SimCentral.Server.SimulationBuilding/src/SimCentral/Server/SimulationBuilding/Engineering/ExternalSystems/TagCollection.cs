/*
 * Keeps a set of tag mappings keyed by object id and runs historian queries for them through an
 * IHistorianSource taken from the service provider. Each historian call first requires a provider
 * and then passes the server, the root path and a filtered snapshot of the mappings to the source.
 * Check and read calls then copy the source's status back, recheck the mappings and their units,
 * and recompute TagCollectionCheckStatus from the per-mapping statuses. Adding, deleting and
 * including mappings, and changing the root path, bump Revision and keep the aggregate status in
 * step. A root change also rewrites tag full names that sit under the old root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Memory;
using Ixvoto.Utilities.Utilities;
using MoreLinq;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems
{
    /// <summary>
    /// Registers itself with its owner when constructed and resolves its historian source there as
    /// well, so every member below can use historianSource without a null check.
    /// </summary>
    public class TagCollection : SimObject, ITagCollection, IInternalTagCollection
    {
        private readonly IHistorianSource historianSource;
        /// <summary>
        /// Keyed by each mapping's ObjectId, so Dictionary.Add throws if a mapping with the same id
        /// is added twice.
        /// </summary>
        private readonly Dictionary<long /* ObjectId */, ITagMapping> tagMappings = new Dictionary<long, ITagMapping>();
        /// <summary>
        /// Three-state flag: true when every mapping is included, false when none is, and null for
        /// a mix (see UpdateAllTagMappingsIncluded).
        /// </summary>
        private bool? allTagMappingsIncluded;
        private string server;
        private string aFRoot;
        private ExternalHistorianProviders provider;
        /// <summary>
        /// Holds the results of the most recent SearchTags call, and AddTag can only add tags found
        /// here, so a search must come before AddTag.
        /// </summary>
        private Collection<Tag> searchedTags = new Collection<Tag>();

        public const string NamePrefix = "Tag Collection";

        public TagCollection(IExternalDataManager owner, IServiceProvider serviceProvider, string name)
            : this(owner, serviceProvider, name, ItemTypes.TagCollection)
        {
            // The default window starts at the current UTC time, and Span is stored as minus eight
            // hours; both are passed unchanged to the historian's average and write calls.
            StartDateTime = DateTime.Now.ToUniversalTime();
            Span = TimeSpan.FromHours(8).Negate();
            TagCollectionCheckStatus = TagMappingStatus.NotChecked;
            // The field starts as null, so this assignment runs the propagation loop, but no
            // mappings exist yet and nothing changes.
            AllTagMappingsIncluded = true;
        }

        public TagCollection(IExternalDataManager owner, IServiceProvider serviceProvider, string name, ItemTypes type)
            : base(owner, name, type)
        {
            // The collection is added to the owner before the historian source is resolved, so it
            // stays registered even if resolution throws.
            owner.TagCollections.Add(this);

            historianSource = Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<IHistorianSource>(serviceProvider);
            var availableSystem = historianSource.AvailableSystems.FirstOrDefault();
            // If the first available system is None, provider keeps its default value and the
            // provider-guarded methods may throw until a valid one is set.
            if (availableSystem != ExternalHistorianProviders.None)
            {
                provider = availableSystem;
            }
        }

        #region Properties

        public ExternalHistorianProviders Provider
        {
            get
            {
                return provider;
            }
            set
            {
                // A value outside the source's available systems is rejected with only a warning,
                // and the previous provider is kept.
                if (historianSource.AvailableSystems.Any(a => a == value))
                {
                    provider = value;
                }
                else
                {
                    LogUtilities.LogWarning("cannot update tagCollection to invalid provider {0}", value);
                }
            }
        }

        public int ActiveTagCount
        {
            get
            {
                return TagMappings.Count(x => x.Value.IsIncluded);
            }
        }

        public int TotalTagCount
        {
            get
            {
                // Enumerates every mapping, included or not, so this differs from ActiveTagCount
                // by the number of excluded mappings.
                return TagMappings.AsEnumerable().Count();
            }
        }

        public string Server
        {
            get
            {
                return server;
            }
            set
            {
                server = value;
                // Any earlier root check was made against another server, so its result is cleared
                // here and must be rechecked.
                AFRootStatus = AFRootStatus.NotChecked;
            }
        }

        public string AFRoot
        {
            get
            {
                return aFRoot;
            }

            set
            {
                SetAndFindAndReplaceAFRoot(value);
            }
        }

        public AFRootStatus AFRootStatus { get; internal set; }

        /// <summary>
        /// Stores the new root, clears its status and bumps Revision on every set, but rewrites tag
        /// names only for ExternalHistorianProviders.Aspen and only when both the old and new roots
        /// are non-empty. Setting the first root or clearing it rewrites nothing.
        /// </summary>
        private void SetAndFindAndReplaceAFRoot(string value)
        {
            string oldAFRootPath = aFRoot;

            aFRoot = value;

            AFRootStatus = AFRootStatus.NotChecked;

            Revision++;

            if (Provider == ExternalHistorianProviders.Aspen && !string.IsNullOrEmpty(AFRoot) && !string.IsNullOrEmpty(oldAFRootPath))
            {
                bool isTCStatusRefreshNeeded;
                FindAndReplaceAFRoot(oldAFRootPath, out isTCStatusRefreshNeeded);

                if (isTCStatusRefreshNeeded)
                {
                    // Rewritten mappings were set to NotChecked, so the aggregate status has to be
                    // recomputed from them.
                    UpdateTagCollectionCheckStatus();
                }
            }
        }

        public bool? AllTagMappingsIncluded
        {
            get
            {
                return this.allTagMappingsIncluded;
            }

            set
            {
                // Only a real change propagates, and a null value leaves the mappings untouched
                // because UpdateAllTagMappingsIsIncluded ignores it.
                if (this.allTagMappingsIncluded != value)
                {
                    this.allTagMappingsIncluded = value;

                    UpdateAllTagMappingsIsIncluded(this.allTagMappingsIncluded);
                }
            }
        }

        public HistorianQueryStatus Status { get; internal set; }

        public string ErrorMessage { get; internal set; }

        /// <summary>
        /// Gives a read-only view of the live dictionary, so callers cannot add or remove entries
        /// but can still change the mappings themselves.
        /// </summary>
        public IReadOnlyDictionary<long /* ObjectId */, ITagMapping> TagMappings
        {
            get
            {
                return tagMappings;
            }
        }

        public IReadOnlyCollection<Tag> SearchedTags
        {
            get
            {
                return searchedTags;
            }
        }

        public DateTime StartDateTime { get; set; }

        public TagMappingStatus TagCollectionCheckStatus { get; internal set; }

        public TimeSpan Span { get; set; }

        public bool AlwaysUseCurrentDateTime { get; set; }

        #endregion

        #region Methods

        public IEnumerable<ExternalHistorianProviders> GetAvailableSystems()
        {
            return historianSource.AvailableSystems;
        }

        public System.IO.Stream GenerateTagMappingFile()
        {
            var generator = new TagMappingExportFileGenerator(this);
            return generator.Export();
        }

        public HistorianQueryResult CheckTags()
        {
            if (provider == ExternalHistorianProviders.None)
            {
                throw new ArgumentException("provider not set for the tag collection");
            }

            return CheckTagsAndUpdateStatus();
        }

        /// <summary>
        /// The order matters: the source is queried with tagged mappings, then status and error are
        /// stored, then every mapping is rechecked, and only then is the aggregate taken. The
        /// aggregate reads the per-mapping statuses written by the recheck.
        /// </summary>
        private HistorianQueryResult CheckTagsAndUpdateStatus()
        {
            var historianQueryResult = historianSource.CheckTags(provider, Server, AFRoot, GetNonNullTagMappings());

            Status = historianQueryResult.Status;

            ErrorMessage = historianQueryResult.ErrorMessage;

            // Root status is taken from the result only for the Aspen provider; for any other
            // provider it is reset to NotChecked.
            AFRootStatus = Provider == ExternalHistorianProviders.Aspen ? historianQueryResult.AFRootStatus : AFRootStatus.NotChecked;

            CheckTagMappingsAndUOMs(true);

            UpdateTagCollectionCheckStatus();

            return historianQueryResult;
        }

        /// <summary>
        /// Rechecks each mapping only when asked, but always runs the unit check. The unit check
        /// covers included mappings whose status is at or below FatalError in enum order, and only
        /// when the owner has unit mappings.
        /// </summary>
        private void CheckTagMappingsAndUOMs(bool isCheckMappingRequired)
        {
            foreach (var tagMapping in this.TagMappings.Values)
            {
                if (isCheckMappingRequired)
                {
                    tagMapping.CheckMapping(true);
                }

                IReadOnlyDictionary<string, string> uomMappings = ((IExternalDataManager)Owner).UOMMappings;

                if (tagMapping.IsIncluded && uomMappings != null && tagMapping.Status <= TagMappingStatus.FatalError)
                {
                    CheckTagUOMSimVarUOMMappings(tagMapping, uomMappings);
                }
            }
        }

        /// <summary>
        /// Can only set a mapping to FatalError and never clears one. For example, var unit "degC"
        /// with tag unit "DEGC" returns at once. Tag unit "F" mapped to "degF" against var unit
        /// "degC" fails with a mismatch message. A tag unit missing from the mappings fails when
        /// the referenced value has an internal unit.
        /// </summary>
        public static void CheckTagUOMSimVarUOMMappings(ITagMapping tagMapping, IReadOnlyDictionary<string, string> uomMappings)
        {
            if (tagMapping.VarUOM != null && tagMapping.VarUOM.Equals(tagMapping.Tag?.UOM, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            if (!string.IsNullOrEmpty(tagMapping.Tag?.UOM) && uomMappings.TryGetValue(tagMapping.Tag.UOM, out string mappedUOM))
            {
                // GetVariableParam is called only when a reference exists, and the mismatch check
                // below needs the result to be a variable or a parameter.
                var valueContainer = tagMapping.VariableReference == null ? null : tagMapping.GetVariableParam(out string resolvedParamName);
                var variable = valueContainer as IVariableInstance;
                var parameter = valueContainer as IParameterInstance;

                if ((variable != null || parameter != null) && !string.IsNullOrEmpty(tagMapping.VarUOM) && !string.Equals(mappedUOM, tagMapping.VarUOM, StringComparison.OrdinalIgnoreCase))
                {
                    tagMapping.Status = TagMappingStatus.FatalError;
                    tagMapping.ErrorMessage = "Configured Sim Units do not match auto fill setting.";

                    string variableType = variable?.VarType ?? parameter?.ParameterType;
                    if (SystemVariableTypes.VariableTypes != null && SystemVariableTypes.VariableTypes.TryGetValue(variableType, out VariableType resolvedType))
                    {
                        // The hint is appended only when the variable type knows an internal unit
                        // name for the mapped unit, so a user can pick that unit by hand.
                        if (!string.IsNullOrEmpty(resolvedType?.GetUomInternalName(mappedUOM)))
                        {
                            tagMapping.ErrorMessage += " Matching variable UOM exists. Please configure manually.";
                        }
                    }
                }
            }
            else if (tagMapping.VariableReference != null && !string.IsNullOrEmpty(tagMapping.GetVariableParam(out _)?.InternalUnit))
            {
                tagMapping.Status = TagMappingStatus.FatalError;
                tagMapping.ErrorMessage = "The Tag Unit is not present in the UOM mapping file.";
            }
        }

        public HistorianQueryResult SearchTags(string contains, out ICollection<Tag> tags)
        {
            if (provider == ExternalHistorianProviders.None)
            {
                throw new ArgumentException("provider not set for the tag collection");
            }

            HistorianQueryResult historianQueryResult = historianSource.SearchTags(provider, Server, aFRoot, contains, out tags);
            AFRootStatus = Provider == ExternalHistorianProviders.Aspen ? historianQueryResult.AFRootStatus : AFRootStatus.NotChecked;

            // The previous results are discarded and replaced by this search's tags, even when the
            // search returns none.
            searchedTags.Clear();
            searchedTags.ListAddRange(tags);

            return historianQueryResult;
        }

        /// <summary>
        /// The new mapping gets a unique "TM"-prefixed name and is checked before insertion. Its
        /// sequence is set after insertion so that it sees itself among the values.
        /// AllTagMappingsIncluded is not recomputed here.
        /// </summary>
        public ITagMapping AddTagMapping()
        {
            TagMapping tagMapping = new TagMapping(this, this.GetUniqueName("TM", tagMappings.Values));

            tagMapping.CheckMapping(false);

            tagMappings.Add(tagMapping.ObjectId, tagMapping);

            tagMapping.SetSequenceInCollection(tagMappings.Values);

            UpdateTagCollectionCheckStatus();

            tagMapping.Revision++;

            return tagMapping;
        }

        /// <summary>
        /// Inserts the mapping as given, with no check, sequencing, status update or Revision bump.
        /// </summary>
        public void AddTagMapping(ITagMapping tagMapping)
        {
            tagMappings.Add(tagMapping.ObjectId, tagMapping);
        }

        public void AddTag(string tagFullName)
        {
            // Exact, case-sensitive match on full name against the last search results, taking the
            // first match.
            var searchedTag = searchedTags.FirstOrDefault(a => a.FullName == tagFullName);

            if (searchedTag != null)
            {
                TagMapping tagMapping = new TagMapping(this, this.GetUniqueName("TM", tagMappings.Values));
                tagMapping.Tag = searchedTag;

                tagMapping.CheckMapping(false);

                tagMappings.Add(tagMapping.ObjectId, tagMapping);

                tagMapping.SetSequenceInCollection(tagMappings.Values);

                UpdateTagCollectionCheckStatus();

                tagMapping.Revision++;
            }
            else
            {
                LogUtilities.LogWarning("tag name not found = {0}", tagFullName);
            }
        }

        public void DeleteTagMapping(long tagMappingId)
        {
            ITagMapping tagMapping;
            if (tagMappings.TryGetValue(tagMappingId, out tagMapping))
            {
                // The tag's stored value data is reset before removal, since the mapping that
                // owned it leaves the collection.
                tagMapping.Tag?.VQT?.Reset();
                tagMappings.Remove(tagMappingId);

                UpdateTagCollectionCheckStatus();
                // For example, with three mappings of which two are included, deleting the
                // excluded one leaves all included and sets the flag to true.
                UpdateAllTagMappingsIncluded();

                Revision++;
            }
            else
            {
                LogUtilities.LogWarning("tag mapping Id not found = {0}", tagMappingId);
            }
        }

        /// <summary>
        /// Unlike UpdateOnRevertSnapshot, this does not bump Revision.
        /// </summary>
        public void SetTime(DateTime startDateTime, TimeSpan timeSpan)
        {
            StartDateTime = startDateTime;
            Span = timeSpan;
        }

        /// <summary>
        /// Queries one tag by name with the current window and provider only; Server and the root
        /// path are not used.
        /// </summary>
        public VQTTag GetAverage(string tagName)
        {
            if (provider == ExternalHistorianProviders.None)
            {
                throw new ArgumentException("provider not set for the tag collection");
            }

            return historianSource.GetAverage(provider, tagName, StartDateTime, Span);
        }

        public HistorianQueryResult ReadTags()
        {
            if (provider == ExternalHistorianProviders.None)
            {
                throw new ArgumentException("provider not set for the tag collection");
            }

            // Excluded mappings are marked and cleared first, so stale values do not survive; the
            // query then skips them through GetNotBadTagMappings.
            ResetTagDataForExcludedTags();

            var historianQueryResult = historianSource.GetAverage(provider, Server, aFRoot, GetNotBadTagMappings(), StartDateTime, Span);

            AFRootStatus = Provider == ExternalHistorianProviders.Aspen ? historianQueryResult.AFRootStatus : AFRootStatus.NotChecked;

            // A full recheck runs only if the read was not SuccessfulInOnePart or some mapping is
            // still NotChecked or FatalError. Otherwise only the unit check below runs.
            if (historianQueryResult.Status != HistorianQueryStatus.SuccessfulInOnePart || tagMappings.Values.Any(a => a.Status == TagMappingStatus.NotChecked || a.Status == TagMappingStatus.FatalError))
            {
                foreach (ITagMapping tagMapping in TagMappings.Values)
                {
                    tagMapping.CheckMapping(true);
                }
            }

            CheckTagMappingsAndUOMs(false);

            UpdateTagCollectionCheckStatus();
            return historianQueryResult;
        }

        private void ResetTagDataForExcludedTags()
        {
            // Each excluded mapping gets its status, message and stored values reset, and its
            // Revision bumped, on every call.
            TagMappings.Values.Where(a => !a.IsIncluded).ForEach(a =>
            {
                a.Status = TagMappingStatus.Excluded;
                a.ErrorMessage = "Tag mapping excluded";

                a.Tag?.VQT?.Reset();
                a.Revision++;
            });
        }

        public void ScreenTags()
        {
            // Each of these loops delegates per mapping, and none touches the aggregate status or
            // Revision of the collection.
            foreach (var tagMapping in tagMappings.Values)
            {
                tagMapping.ScreenTags();
            }
        }

        public void UpdateLastGoodTags()
        {
            foreach (var tagMapping in tagMappings.Values)
            {
                tagMapping.UpdateLastGoodTags();
            }
        }

        /// <summary>
        /// Only mappings whose IsIncluded differs from the target are updated; null means a mix and
        /// changes nothing.
        /// </summary>
        private void UpdateAllTagMappingsIsIncluded(bool? allTagMappingsIncluded)
        {
            if (allTagMappingsIncluded.HasValue)
            {
                foreach (var tagMapping in this.TagMappings.Values)
                {
                    if (tagMapping.IsIncluded != allTagMappingsIncluded.Value)
                    {
                        tagMapping.UpdateIsIncluded(allTagMappingsIncluded.Value);
                    }
                }
            }
        }

        public void UpdateAllTagMappingsIncluded()
        {
            int tagMappingsCount = TagMappings.Values.Count();
            int includedTagMappingsCount = TagMappings.Values.Count(d => d.IsIncluded);
            // Five mappings with five included give true, with none included give false, and with
            // two included give null. An empty collection gives true, since both counts are zero.
            // The value is derived from the mappings, so the propagation it triggers finds nothing
            // to change.
            this.AllTagMappingsIncluded = (tagMappingsCount != includedTagMappingsCount) ? (((includedTagMappingsCount != 0) ? (bool?)null : false)) : true;

            Revision++;
        }

        public void SetTags()
        {
            foreach (var tagMapping in tagMappings.Values)
            {
                tagMapping.SetTags();
            }
        }

        public void GetTags()
        {
            foreach (var tagMapping in tagMappings.Values)
            {
                tagMapping.GetTags();
            }
        }

        public void WriteTags()
        {
            if (provider == ExternalHistorianProviders.None)
            {
                throw new ArgumentException("Provider not set for the tag collection");
            }

            ResetTagDataForExcludedTags();

            // A collection that was never queried, or whose aggregate is NotChecked, is checked
            // first; that check also refreshes every mapping's status.
            if (Status == HistorianQueryStatus.NotSet || TagCollectionCheckStatus == TagMappingStatus.NotChecked)
            {
                var historianQueryResult = CheckTagsAndUpdateStatus();
                if (historianQueryResult.Status == HistorianQueryStatus.TagCheckPending)
                {
                    LogUtilities.LogWarning("TagCollection {0} has TagCheckPending status. Cannot write tags before checking tags.", Name);
                    // Nothing is written while the check is pending.
                    return;
                }
            }

            // Writes included, tagged mappings that are not flagged for extrapolated or excess
            // data, at StartDateTime.
            historianSource.WriteTags(provider, Server, GetNotBadTagMappings(), StartDateTime);
        }

        public void DeleteHistory(DateTime startDateTime)
        {
            if (provider == ExternalHistorianProviders.None)
            {
                throw new ArgumentException("Provider not set for the tag collection");
            }

            // Uses every mapping that has a tag, excluded ones included.
            historianSource.DeleteHistory(provider, Server, GetNonNullTagMappings(), startDateTime);
        }

        public void UpdateOnModelRename(string oldName, string newName)
        {
            foreach (var tagMapping in TagMappings.Values)
            {
                var paramReference = tagMapping.VariableReference;
                // Matches references whose cached name starts with the old name, ignoring case,
                // and bumps Revision only on the mappings it renames.
                if (paramReference != null && paramReference.CachedReferenceName.StartsWith(oldName, StringComparison.OrdinalIgnoreCase))
                {
                    paramReference.Rename(oldName, newName, false);
                    tagMapping.Revision++;
                }
            }

            Revision++;
        }

        public void UpdateOnRevertSnapshot(DateTime dateTime, TimeSpan timeSpan)
        {
            StartDateTime = dateTime;
            Span = timeSpan;

            Revision++;
        }

        public void UpdateOnSimRename(IFlowsheet flowsheet)
        {
            foreach (var tagMapping in TagMappings.Values)
            {
                var paramReference = tagMapping.VariableReference;

                if (paramReference != null)
                {
                    string referenceName = paramReference.CachedReferenceName;

                    // The flowsheet's owner is cast to ISimulation, so an owner of any other type
                    // throws InvalidCastException.
                    var simulation = (ISimulation)flowsheet.Owner;

                    // Each reference is rebuilt against the renamed simulation from its cached
                    // name instead of being renamed in place.
                    GenericReference newParamReference = new GenericReference(simulation, referenceName);

                    tagMapping.VariableReference = newParamReference;
                }
            }

            Revision++;
        }

        public void UpdateTagCollectionCheckStatus()
        {
            // An empty collection has nothing to aggregate and is reported as NotChecked.
            if (!TagMappings.Values.Any())
            {
                TagCollectionCheckStatus = TagMappingStatus.NotChecked;
            }
            else
            {
                // Takes the highest status in enum declaration order across all mappings, excluded
                // ones included.
                TagCollectionCheckStatus = TagMappings.Values.Select(a => a.Status).Max();
            }

            Revision++;
        }

        #endregion Methods

        #region Helper methods

        private List<ITagMapping> GetNonNullTagMappings()
        {
            // ToList is needed to avoid System.InvalidOperationException: Collection was modified; enumeration operation may not execute error
            return tagMappings.Values.Where(a => a.Tag != null).ToList();
        }

        /// <summary>
        /// Leaves out excluded mappings, mappings with no tag, and those flagged ExtrapolatedData
        /// or ExcessData.
        /// </summary>
        private List<ITagMapping> GetNotBadTagMappings()
        {
            // ToList is needed to avoid System.InvalidOperationException: Collection was modified; enumeration operation may not execute error
            return tagMappings.Values.Where(a => a.IsIncluded && a.Tag != null && a.Status != TagMappingStatus.ExtrapolatedData && a.Status != TagMappingStatus.ExcessData).ToList();
        }

        // Can be used for both find and replace
        private void FindAndReplaceAFRoot(string oldAFRootPath, out bool isTCStatusRefreshNeeded)
        {
            // For example, with old root "A\B" and new root "A\C", tag "A\B\T1" is rewritten to
            // "A\C\T1" and marked NotChecked. With old "a\b" and new "A\B", the lengths match, so
            // the name is kept but still marked NotChecked.
            isTCStatusRefreshNeeded = false;

            foreach (var tagMapping in TagMappings.Values)
            {
                var tag = tagMapping.Tag;

                if (tag != null)
                {
                    // Replace old AF Root with new if tag fullname starts with old AF Root
                    if (tag.FullName.StartsWith(oldAFRootPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // Revert to old root if new root is same as old root or avoid changing to new root if both roots are same length except case
                        if (!tag.FullName.StartsWith(AFRoot, StringComparison.OrdinalIgnoreCase) ||
                            (oldAFRootPath.StartsWith(AFRoot, StringComparison.OrdinalIgnoreCase) && aFRoot.Length != oldAFRootPath.Length))
                        {
                            // Replaces the leading old-root part of the full name, taken by the
                            // old root's length, with the new root. The short name is then derived
                            // again from the rewritten full name.
                            tag.FullName = StringUtilities.ReplaceAt(tag.FullName, AFRoot, 0, oldAFRootPath.Length);

                            // Update short name
                            tag.Name = this.GetTagShortName(tag.FullName);
                        }
                    }

                    // Recheck tags that start with new AF Root
                    if (tag.FullName.StartsWith(AFRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        // Every tag under the new root is marked, including tags that were already
                        // there before this change.
                        tagMapping.Status = TagMappingStatus.NotChecked;
                        tagMapping.ErrorMessage = "Tag is not checked";

                        isTCStatusRefreshNeeded = true;
                        tagMapping.Revision++;
                    }
                }
            }
        }

        #endregion Helper methods

        /// <summary>
        /// A tag collection is made and filled through its external data manager; it is not copied.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Any copy attempt throws, naming the item type or, if that is null, the enum value.
            throw new NotSupportedException(StringUtilities.FormatWith("{0} '{1}' cannot be copied.", ItemTypeString ?? ItemType.ToString(), Name));
        }
    }
}
