/*
 * Exposes PI Asset Framework attributes as a historian provider that checks, searches, averages,
 * writes and deletes tag data. Each public operation first runs the database connection check for
 * the server, which yields a status, the server\database name and the AF database, and does
 * nothing further unless that status is Success. Tags are matched to AF attributes through their
 * full names, which have the form element path, '|', attribute name. Failures inside an operation
 * are logged and turned into a ServerError result, which also marks the AF root status as Error.
 * The System property lazily creates the PI systems collection the first time it is read.
 */
namespace SimCentral.Server.OSIPIProvider
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Utilities;
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.PI;
    using OSIsoft.AF.Search;
    using OSIsoft.AF.Time;
    using SimCentral.Server.HistorianProvider.Interfaces;

    [ExcludeFromCodeCoverage]
    [Export(typeof(IHistorianProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class OSIPIAssetProvider : IHistorianProvider
    {
        /// <summary>
        /// System-state value for NoData. It is filled only when System is first read successfully.
        /// </summary>
        private AFEnumerationValue noDataState;
        private ExternalHistorianProviders system;
        /// <summary>
        /// Doubles as the lazy-initialisation flag for System: while it stays null, the next read
        /// of System tries the setup again.
        /// </summary>
        private PISystems myPISystems;
        /// <summary>
        /// Supplies the provider's configured field values, such as the search cache timeout and
        /// the maximum attribute count.
        /// </summary>
        private readonly IAddin addinData;

        /// <summary>
        /// MEF builds a single shared instance (CreationPolicy.Shared) and injects the add-in
        /// exported under the contract name "OSIPIProvider".
        /// </summary>
        [ImportingConstructor]
        public OSIPIAssetProvider([Import("OSIPIProvider")] IAddin addinData)
        {
            this.addinData = addinData;
        }

        public ExternalHistorianProviders System
        {
            get
            {
                // If the PISystems constructor throws, myPISystems stays null and the setup is
                // retried on the next read. If a later step throws, it is not retried, and system
                // keeps whatever value it already had.
                if (this.myPISystems == null)
                {
                    try
                    {
                        this.myPISystems = new PISystems();
                        this.noDataState = AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, AFTime.MinValue).Value as AFEnumerationValue;
                        this.system = ExternalHistorianProviders.OsiPiAttributes;
                    }
                    catch (Exception e)
                    {
                        // The exception is swallowed after logging, so the caller gets whatever
                        // system holds at that point instead of an exception.
                        LogUtilities.LogError(e, "Cannot load OSIPI AF Attributes provider. {0}".FormatWith(e.GetType().Name));
                    }
                }

                return this.system;
            }
        }

        /// <summary>
        /// Checks whether the given tag list is valid for PI AF Attribute provider.
        /// </summary>
        /// <param name="server">The AF Attribute server</param>
        /// <param name="afRoot">The DB name of AF Attribute to search from</param>
        /// <param name="tagMappings">The AF Attribute tags to be checked</param>
        /// <returns>History Provider Query Result</returns>
        public HistorianQueryResult CheckTags(string server, string afRoot, IDictionary<long, Tag> tagMappings)
        {
            tagMappings.ThrowIfNullArgument(nameof(tagMappings));
            // Passes the tags to the connection check. Nothing below touches the tags unless the
            // returned status is Success.
            HistorianQueryResult result = this.CheckDatabaseConnection(server, out string actualServerDBName, out AFDatabase database, tagMappings);

            try
            {
                if (result.Status == HistorianQueryStatus.Success)
                {
                    // The root status is reported only when a root is given, and a root counts as
                    // found when the database has a top-level element with that name.
                    if (!string.IsNullOrEmpty(afRoot))
                    {
                        result.AFRootStatus = database.Elements[afRoot] != null ? AFRootStatus.Success : AFRootStatus.Error;
                    }

                    // Tags are updated in place. Valid ones get canonical names, PI point data,
                    // type and unit; the others are cleared through ResetTag.
                    foreach (Tag tag in tagMappings.Values)
                    {
                        AFAttribute attribute = FetchAttributeFromAFServer(database, tag.FullName);

                        if (attribute != null)
                        {
                            // This branch also accepts attributes without a PI point.
                            // GetPIPointNameAndUOM then fills in "None" for both PI point fields.
                            if (IsPIPointValid(attribute))
                            {
                                (tag.Name, tag.FullName) = GetTagShortAndFullName(actualServerDBName, attribute.GetPath());
                                (tag.PIPointName, tag.PIPointUOM) = GetPIPointNameAndUOM(attribute.PIPoint, attribute.SourceUOM?.Abbreviation);
                                tag.TagDataType = GetTagDataType(attribute.Type);
                                tag.UOM = attribute.DisplayUOM?.Abbreviation ?? attribute.SourceUOM?.Abbreviation;
                                tag.IsTagValid = true;
                            }
                            else
                            {
                                ResetTag(tag);
                            }
                        }
                        else
                        {
                            ResetTag(tag);
                            LogUtilities.LogWarning("AF Attribute does not exists with tag name: '{0}'", tag.FullName);
                        }
                    }
                }

                // Runs for a ServerError coming from the connection check. Errors caught below set
                // their own result and skip this line, so they keep the default root status.
                if (result.Status == HistorianQueryStatus.ServerError)
                {
                    result.AFRootStatus = AFRootStatus.Error;
                }
            }
            catch (Exception e)
            {
                // Tags handled before the exception keep the values already written to them, and
                // only the result object is replaced.
                LogUtilities.LogError(e, "Check tags failed.");
                result = new HistorianQueryResult
                {
                    Status = HistorianQueryStatus.ServerError,
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Check tags failed. {0}", e.Message)
                };
            }

            return result;
        }

        /// <summary>
        /// Derives both names by stripping the server\db prefix from the AF path. Example: path
        /// "\\Srv\Db\Plant\Unit|Temp" with "Srv\Db" trims to "Plant\Unit|Temp", so the short name
        /// is "Unit|Temp". The full name drops 6+3 characters (two leading backslashes, "Srv\Db",
        /// one separator), which also gives "Plant\Unit|Temp". That is the form
        /// FetchAttributeFromAFServer splits at '|'.
        /// </summary>
        private static (string name, string fullName) GetTagShortAndFullName(string actualServerDBName, string attributeFullPath)
        {
            string shortName;

            // Trim the attribute full path starting backslashes and actual server\db path
            string pathWithoutActualServerDBName = attributeFullPath.TrimStart('\\').Remove(0, actualServerDBName.Length).TrimStart('\\');

            // Short name is part of the path after last backslash.
            int lastBackslashIndex = pathWithoutActualServerDBName.LastIndexOf('\\');
            // With no backslash left, as for an element at the database root, the whole remaining
            // path becomes the short name.
            shortName = lastBackslashIndex != -1 ? pathWithoutActualServerDBName.Substring(lastBackslashIndex + 1) : pathWithoutActualServerDBName;

            // Tag full name is path starting server\db
            var fullName = attributeFullPath.Remove(0, actualServerDBName.Length + 3);

            LogUtilities.LogDebug("For Attribute full path of '{0}', Tag short name is '{1}' and Tag full name is '{2}'", attributeFullPath, shortName, fullName);

            return (shortName, fullName);
        }

        /// <summary>
        /// Search for AF attributes from the given server that matches with <paramref name="elementToSearch"/>.
        /// </summary>
        /// <param name="server">The AF Attribute server</param>
        /// <param name="afRoot">The DB name of AF Attribute to search from</param>
        /// <param name="elementToSearch">The AF Attribute element to search.</param>
        /// <param name="tags">The attributes found on successful search</param>
        /// <returns>History Provider Query Result</returns>
        public HistorianQueryResult SearchTags(string server, string afRoot, string elementToSearch, out ICollection<Tag> tags)
        {
            // The out collection is created before anything can fail, so callers get an empty
            // collection rather than null on errors. Tags added before an exception remain in it.
            server.ThrowIfNullArgument(nameof(server));

            tags = new Collection<Tag>();
            var tagsCount = 0;
            // Passes no tag mappings because search reads nothing from existing tags.
            HistorianQueryResult connectionResult = this.CheckDatabaseConnection(server, out string actualServerDBName, out AFDatabase database, null);

            if (connectionResult.Status == HistorianQueryStatus.Success)
            {
                try
                {
                    if (!string.IsNullOrEmpty(afRoot))
                    {
                        connectionResult.AFRootStatus = database.Elements[afRoot] != null ? AFRootStatus.Success : AFRootStatus.Error;
                    }

                    var elementPaths = new List<string>();
                    // Finds every attribute whose owning element has the given name. Only the
                    // owning element paths are kept, to reload the elements in the next step.
                    using (var afAttributeSearch = new AFAttributeSearch(database, "AttributeSearch", "Element:{Name:\"" + elementToSearch + "\"}"))
                    {
                        // The configured value is read as minutes.
                        var cacheTimeOut = this.addinData.GetFieldValueOfProvider("AssetFramework", "server#CacheTimeout");
                        afAttributeSearch.CacheTimeout = TimeSpan.FromMinutes(cacheTimeOut);

                        // Fetching element paths that match with 'elementToSearch'
                        foreach (AFAttribute attribute in afAttributeSearch.FindAttributes())
                        {
                            // An element contributes its path once for each matching attribute it
                            // owns, so the list can hold the same path several times.
                            elementPaths.Add(attribute.Element.GetPath());
                        }
                    }

                    // Reloads the elements in one batch by path. The attributes of each loaded
                    // element are then walked recursively.
                    AFKeyedResults<string, AFElement> searchResult = AFElement.FindElementsByPath(elementPaths);
                    // Upper bound on returned tags. It is enforced through the running count
                    // handed to FindAttributesOfElement.
                    int maxAttributes = this.addinData.GetFieldValueOfProvider("AssetFramework", "max#Attribute");

                    foreach (KeyValuePair<string, AFElement> pair in searchResult.Results)
                    {
                        // The iterator is lazy, so its limit check, which may change
                        // connectionResult, only runs while the inner foreach enumerates it.
                        IEnumerable<Tag> tagsFound = FindAttributesOfElement(actualServerDBName, pair.Value.Attributes, maxAttributes, elementToSearch, tagsCount, connectionResult);

                        foreach (var tag in tagsFound)
                        {
                            tagsCount++;
                            tags.Add(tag);
                        }

                        // Checked after each element is fully enumerated. Once the limit has been
                        // flagged, no further elements are examined.
                        if (connectionResult.Status == HistorianQueryStatus.UnsupportedError)
                        {
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtilities.LogError(e, "Attributes search failed.");
                    connectionResult = new HistorianQueryResult
                    {
                        Status = HistorianQueryStatus.ServerError,
                        ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Attributes search failed. {0}", e.Message)
                    };
                }
            }

            // Maps any ServerError, from the connection check or from the catch above, to an AF
            // root error.
            if (connectionResult.Status == HistorianQueryStatus.ServerError)
            {
                connectionResult.AFRootStatus = AFRootStatus.Error;
            }

            return connectionResult;
        }

        /// <summary>
        /// Lazily yields a valid tag for each attribute and its nested child attributes, depth
        /// first. Every attribute visited counts toward the limit, whether or not it yields a tag.
        /// </summary>
        private IEnumerable<Tag> FindAttributesOfElement(string actualServerDBName, AFAttributes attributes, int maxAllowedAttributes, string elementToSearch, int noOfAttributesLoaded, HistorianQueryResult connectionResult)
        {
            foreach (var attribute in attributes)
            {
                // The count is checked before it is incremented, so the limit is tested against
                // the number loaded so far. The count is passed by value, so increments made here
                // are not seen by the caller; tags returned by recursive calls are added here.
                if (HistorianProviderUtils.CheckMaxTags(elementToSearch, noOfAttributesLoaded++, maxAllowedAttributes, connectionResult))
                {
                    // Ends the walk only at this level. An enclosing call resumes its own loop and
                    // stops on its next limit check.
                    break;
                }

                var tagDataType = GetTagDataType(attribute.Type);
                if (attribute != null)
                {
                    if (IsPIPointValid(attribute))
                    {
                        var tag = new Tag
                        {
                            TagDataType = tagDataType,
                            UOM = attribute.DisplayUOM?.Abbreviation ?? attribute.SourceUOM?.Abbreviation
                        };

                        (tag.PIPointName, tag.PIPointUOM) = GetPIPointNameAndUOM(attribute.PIPoint, attribute.SourceUOM?.Abbreviation);
                        (tag.Name, tag.FullName) = GetTagShortAndFullName(actualServerDBName, attribute.GetPath());
                        tag.IsTagValid = true;
                        // Because of yield, execution pauses here until the caller asks for the
                        // next tag.
                        yield return tag;
                    }

                    // Children are walked even when the parent itself yielded no tag.
                    if (attribute.HasChildren)
                    {
                        // The child call starts from the count including the current attribute, so
                        // its limit checks also cover everything loaded before it.
                        foreach (var tag in FindAttributesOfElement(actualServerDBName, attribute.Attributes, maxAllowedAttributes, elementToSearch, noOfAttributesLoaded, connectionResult))
                        {
                            // Keeps this level's count in step with the child tags, so that later
                            // siblings test the limit against the true total.
                            noOfAttributesLoaded++;
                            yield return tag;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: a point "T1" on server "PISrv" gives ("PISrv\T1", source unit). A missing point
        /// gives ("None", "None").
        /// </summary>
        private static (string name, string uom) GetPIPointNameAndUOM(PIPoint piPoint, string sourceUOM)
        {
            return piPoint == null ? ("None", "None") : (piPoint.Server.Name + "\\" + piPoint.Name, sourceUOM);
        }

        /// <summary>
        /// Validates the data reference for the attribute
        /// </summary>
        /// <param name="attribute">AF Attribute to validate</param>
        private static bool IsPIPointValid(AFAttribute attribute)
        {
            // Returns true even when the point or its name is missing, after logging a warning. It
            // returns false only when reading PIPoint or its name throws.
            try
            {
                if (attribute.PIPoint == null || string.IsNullOrEmpty(attribute.PIPoint.Name))
                {
                    LogUtilities.LogWarning("Attribute '{0}' mapped PIPoint or it's Name is null", attribute.Name);
                }

                return true;
            }
            catch (Exception e)
            {
                LogUtilities.LogWarning("PIPoint mapped to attribute {0} is invalid with exception: {1}", attribute.Name, e);
                return false;
            }
        }

        /// <summary>
        /// Validates whether we are supporting the given type.
        /// </summary>
        /// <param name="type">AF attribute type</param>
        /// <returns>Tag data type from the AF attribute type</returns>
        internal static TagDataType GetTagDataType(Type type)
        {
            // Only double and float count as analog. Every other type, such as int or string, is
            // Unsupported.
            return type == typeof(double) || type == typeof(float) ? TagDataType.Analog : TagDataType.Unsupported;
        }

        /// <summary>
        /// Only the batch overload below is supported for this provider.
        /// </summary>
        public VQTTag GetAverage(string tagName, DateTime startTime, TimeSpan timeSpan)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the average values for tags from the given PI Attributes server for a given time span.
        /// </summary>
        /// <param name="server">The AF Attribute server</param>
        /// <param name="afRoot">The DB name of AF Attribute to search from</param>
        /// <param name="tagMappings">A collection of tags to get data for</param>
        /// <param name="startTime">The start time of the data query</param>
        /// <param name="timeSpan">The time span query for</param>
        /// <returns>History Provider Query Result</returns>
        public HistorianQueryResult GetAverage(string server, string afRoot, IDictionary<long, Tag> tagMappings, DateTime startTime, TimeSpan timeSpan)
        {
            // Copies one averaged AF value onto a tag. The value and quality are kept only for
            // analog values, PIException values, or bad-status strings, so other value types leave
            // the VQT reset.
            static void GenerateTagData(AFTimeRange timeRange, AFValue afValue, Tag tag)
            {
                // CA1508 - Warns unnecessary lines of code, but it is used to nullify warning CS8122 reporting by Code Analysis tool.
                if (tag != null)
                {
                    // Reset tag to avoid previous data
                    tag.VQT.Reset();
                    tag.IsTagValid = true;
                    tag.TagDataType = GetTagDataType(afValue.Attribute.Type);
                    // Order of precedence for the unit: the averaged value's unit, then the tag's
                    // existing unit, then the attribute's display unit, then its source unit.
                    tag.UOM = afValue.UOM?.Abbreviation ?? tag.UOM ?? afValue.Attribute?.DisplayUOM?.Abbreviation ?? afValue.Attribute?.SourceUOM?.Abbreviation;
                    (tag.PIPointName, tag.PIPointUOM) = GetPIPointNameAndUOM(afValue.PIPoint, afValue.Attribute?.SourceUOM?.Abbreviation);

                    var tagDataType = GetTagDataType(afValue.ValueType);
                    if (tagDataType == TagDataType.Analog || afValue.ValueType == typeof(PIException) || (afValue.ValueType == typeof(string) && afValue.Status == AFValueStatus.Bad))
                    {
                        var vqtTag = new VQTTag();
                        SetTagData(ref vqtTag, afValue);
                        tag.VQT.Quality = vqtTag.Quality;
                        tag.VQT.Value = vqtTag.Value;
                    }
                }
            }

            // The server\db name returned here is not used by this method.
            HistorianQueryResult result = this.CheckDatabaseConnection(server, out string shortName, out AFDatabase database, tagMappings);

            if (result.Status == HistorianQueryStatus.Success)
            {
                try
                {
                    if (!string.IsNullOrEmpty(afRoot))
                    {
                        result.AFRootStatus = database.Elements[afRoot] != null ? AFRootStatus.Success : AFRootStatus.Error;
                    }

                    // The summary interval uses the signed span as given.
                    AFTimeSpan averageTimeSpan = new AFTimeSpan(timeSpan);

                    // A negative span counts back from the start time. Example: a start of 10:00
                    // with a span of -1h gives the range 9:00 to 10:00.
                    AFTimeRange timeRange = timeSpan.Ticks < 0
                        ? new AFTimeRange(startTime.Add(timeSpan), startTime)
                        : new AFTimeRange(startTime, startTime.Add(timeSpan));

                    // Collects the attributes for a single batched summary call, instead of one
                    // server call per tag.
                    var getValue = new AFAttributeList();
                    // Several tags can map to one attribute, so each summary result is copied to
                    // all of them.
                    var mappedTagForAttribute = new Dictionary<AFAttribute, List<Tag>>();
                    foreach (var tag in tagMappings.Values)
                    {
                        AFAttribute attribute = FetchAttributeFromAFServer(database, tag.FullName);
                        if (attribute != null)
                        {
                            if (IsPIPointValid(attribute))
                            {
                                getValue.Add(attribute);
                                if (!mappedTagForAttribute.TryGetValue(attribute, out List<Tag> mappedTags))
                                {
                                    // For each attribute, there can be two tags - Value and UOM.
                                    mappedTags = mappedTagForAttribute[attribute] = new List<Tag>(2);
                                }

                                mappedTags.Add(tag);
                            }
                            else
                            {
                                ResetTag(tag);
                            }
                        }
                        else
                        {
                            ResetTag(tag);
                            LogUtilities.LogWarning("AF Attribute does not exists with tag name: '{0}'", tag.FullName);
                        }
                    }

                    // Portion added to support batch read over tag.
                    IEnumerable<IDictionary<AFSummaryTypes, AFValues>> afValuesSummary = getValue.Data.Summaries(
                        timeRange,
                        averageTimeSpan,
                        AFSummaryTypes.Average,
                        AFCalculationBasis.TimeWeighted,
                        AFTimestampCalculation.EarliestTime,
                        new PIPagingConfiguration(PIPageType.TagCount, 200));

                    // Each result holds the summaries of one attribute. Only its first average
                    // interval is used.
                    foreach (var afValuesSummaryCollection in afValuesSummary)
                    {
                        AFValue val = afValuesSummaryCollection[AFSummaryTypes.Average][0];
                        if (val != null)
                        {
                            // The attribute of the returned value is used to find the tags that
                            // requested it. Tags whose attribute produced no value keep their
                            // earlier state.
                            foreach (Tag mappedTag in mappedTagForAttribute[val.Attribute])
                            {
                                GenerateTagData(timeRange, val, mappedTag);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtilities.LogError(e, "Read from AF provider failed.");
                    result = new HistorianQueryResult
                    {
                        Status = HistorianQueryStatus.ServerError,
                        ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Read operation failed. {0}", e.Message)
                    };
                    // On failure every requested tag goes through the shared server-error reset,
                    // including tags already filled.
                    HistorianProviderUtils.ResetTagsIfServerError(tagMappings.Values);
                }
            }

            if (result.Status == HistorianQueryStatus.ServerError)
            {
                result.AFRootStatus = AFRootStatus.Error;
            }

            return result;
        }

        /// <summary>
        /// Marks a tag invalid and clears its data. Name and FullName are kept, so the tag can be
        /// checked again later.
        /// </summary>
        private static void ResetTag(Tag tag)
        {
            tag.IsTagValid = false;
            tag.PIPointName = string.Empty;
            tag.UOM = string.Empty;
            tag.PIPointUOM = string.Empty;
            tag.TagDataType = TagDataType.None;
            tag.VQT.Reset();
        }

        /// <summary>
        /// Gets the attribute from AF server for a given tag full name.
        /// </summary>
        /// <param name="afDatabase">DB name to search for attribute</param>
        /// <param name="tagFullName">Tag name to identify attribute</param>
        /// <returns>The mapped AFAttribute</returns>
        private static AFAttribute FetchAttributeFromAFServer(AFDatabase afDatabase, string tagFullName)
        {
            // Splits at the first '|'. Example: "Plant\Unit|Temp" looks up element "Plant\Unit"
            // and its attribute "Temp". Null names, names without '|', and missing elements all
            // give null.
            if (tagFullName != null)
            {
                int splitter = tagFullName.IndexOf('|');
                if (splitter > -1)
                {
                    string elementPath = tagFullName.Substring(0, splitter);
                    string attributeName = tagFullName.Substring(splitter + 1);
                    AFElement element = afDatabase.Elements[elementPath];

                    AFAttribute attribute = element?.Attributes[attributeName];

                    return attribute;
                }
            }

            return null;
        }

        private static void SetTagData(ref VQTTag vqtTag, AFValue afValue)
        {
            // Maps AF status to quality: Bad becomes Uncertain, Good becomes Good, and any other
            // status becomes GoodQuestionable.
            Quality GetTagQuality(AFValueStatus status)
            {
                Quality attributeQuality = Quality.GoodQuestionable;

                switch (status)
                {
                    case AFValueStatus.Bad:
                        attributeQuality = Quality.Uncertain;
                        break;
                    case AFValueStatus.Good:
                        attributeQuality = Quality.Good;
                        break;
                    default:
                        break;
                }

                return attributeQuality;
            }

            // Value and timestamp are taken only from good values. Otherwise the VQT keeps what it
            // had, and only the quality changes.
            if (afValue.IsGood)
            {
                vqtTag.Value = afValue.ValueAsDouble();
                vqtTag.TimeStamp = afValue.Timestamp;
            }

            vqtTag.Quality = GetTagQuality(afValue.Status);
        }

        /// <summary>
        /// Writes the tag values to the given AF Attribute server.
        /// </summary>
        /// <param name="server">The AF Attribute server</param>
        /// <param name="tagMappings">A collection of tags to be written with values</param>
        /// <param name="startTime">The time of the start of write</param>
        public void WriteTags(string server, IDictionary<long, Tag> tagMappings, DateTime startTime)
        {
            // Updates the server's stored values but returns nothing. Tags are changed only when
            // the catch below resets them.
            server.ThrowIfNullArgument(nameof(server));
            tagMappings.ThrowIfNullArgument(nameof(tagMappings));
            HistorianQueryResult result = this.CheckDatabaseConnection(server, out string actualServerDBName, out AFDatabase database, tagMappings);

            if (result.Status == HistorianQueryStatus.Success)
            {
                try
                {
                    // Values are gathered first and then sent in one batch update.
                    List<AFValue> valuesToWrite = new List<AFValue>(tagMappings.Values.Count);
                    foreach (Tag tag in tagMappings.Values)
                    {
                        AFAttribute attribute = FetchAttributeFromAFServer(database, tag.FullName);
                        if (attribute != null)
                        {
                            // Reading the current value gives an AFValue bound to the attribute,
                            // which is then overwritten in place with the tag's data.
                            AFValue valToWrite = attribute?.GetValue();
                            if (valToWrite != null && IsPIPointValid(attribute) && GetTagDataType(attribute.Type) == TagDataType.Analog)
                            {
                                // Tags with no value or with Bad quality are skipped and written
                                // nothing.
                                if (tag.VQT.Value.HasValue && tag.VQT.Quality != Quality.Bad)
                                {
                                    valToWrite.Timestamp = startTime;
                                    valToWrite.Value = tag.VQT.Value.Value;
                                    // Good gives good and not questionable, GoodQuestionable gives
                                    // good and questionable, and Uncertain gives not good.
                                    valToWrite.IsGood = tag.VQT.Quality == Quality.Good || tag.VQT.Quality == Quality.GoodQuestionable;
                                    valToWrite.Questionable = tag.VQT.Quality == Quality.GoodQuestionable;
                                    valuesToWrite.Add(valToWrite);
                                }
                            }
                        }
                        else
                        {
                            LogUtilities.LogWarning("AF Attribute does not exists with tag name: '{0}'", tag.FullName);
                        }
                    }

                    // Replace overwrites any value already stored at the same timestamp. Buffering
                    // is used when the PI buffer is available.
                    AFErrors<AFValue> errors = AFListData.UpdateValues(valuesToWrite, AFUpdateOption.Replace, AFBufferOption.BufferIfPossible);

                    // Partial failures do not raise an exception. Each error is logged and the
                    // remaining values stay written.
                    if (errors?.Errors != null)
                    {
                        LogUtilities.LogInfo("Update to AF Server ({0}) returned {1} errors.", server, errors.Errors.Count);
                        errors.Errors.ToList().ForEach(e => LogUtilities.LogInfo(e.Value));
                    }
                }
                catch (Exception e)
                {
                    LogUtilities.LogError(e, "Write to AF provider failed.");
                    result = new HistorianQueryResult
                    {
                        Status = HistorianQueryStatus.ServerError,
                        ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Write operation failed. {0}", e.Message)
                    };
                    HistorianProviderUtils.ResetTagsIfServerError(tagMappings.Values);
                }
            }
        }

        /// <summary>
        /// Deletes the values the PI points of the tags' attributes hold from the start time on.
        /// </summary>
        /// <param name="server">The AF Attribute server</param>
        /// <param name="tagMappings">The tags whose history is deleted</param>
        /// <param name="startTime">The time from which on values are deleted</param>
        public void DeleteHistory(string server, IDictionary<long, Tag> tagMappings, DateTime startTime)
        {
            // Has no catch, so exceptions from the lookup or the delete reach the caller.
            server.ThrowIfNullArgument(nameof(server));
            tagMappings.ThrowIfNullArgument(nameof(tagMappings));
            HistorianQueryResult result = this.CheckDatabaseConnection(server, out string actualServerDBName, out AFDatabase database, tagMappings);

            if (result.Status == HistorianQueryStatus.Success)
            {
                foreach (Tag tag in tagMappings.Values)
                {
                    AFAttribute attribute = FetchAttributeFromAFServer(database, tag.FullName);
                    // Tags without a matching attribute, or whose point lookup throws, are skipped
                    // silently.
                    if (attribute != null && IsPIPointValid(attribute))
                    {
                        // An empty list of values deletes the values in the range.
                        attribute.PIPoint.ReplaceValues(new AFTimeRange(startTime, AFTime.MaxValue), new List<AFValue>());
                    }
                }
            }
        }
    }
}
