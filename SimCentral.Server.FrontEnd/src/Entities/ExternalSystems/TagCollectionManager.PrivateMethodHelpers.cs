/*
 * Private static helpers that the tag collection manager uses to read and change the tag mappings
 * of a simulation. One path writes values from a name-to-text map into the mapped variables or
 * parameters, bumps the simulation revision and re-solves. Another path repoints a mapping at a
 * different variable and saves. The read helpers take a simulation lock, project tag or collection
 * data and return it as a JSON string. The remaining helper decides whether tag screening may
 * proceed by checking each mapping's bad-quality and out-of-range settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;

using Ixvoto.Utilities.Utilities;

using Newtonsoft.Json;

using SimCentral.Scripting.Interface;
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;

using SolutionEngine;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems
{
    /// <summary>
    /// This manager handles the CRUD operation of TagCollections and TagMappings in a simulation.
    /// </summary>
#pragma warning disable ucr_EnforceClassStyle // Class Style
#pragma warning disable ucr_ClassMustHaveSummary // Class Style
    public partial class TagCollectionManager : SimulationBasedDirectAccessManagerDeprecated
#pragma warning restore ucr_ClassMustHaveSummary // Class Style
#pragma warning restore ucr_EnforceClassStyle // Class Style
    {
        #region Private Method Helpers

        /// <summary>
        /// Update Variable/Parameter Value from the tag mapping data dictionary
        /// </summary>
        private static void UpdateVariableParameterValue(ISimulation sim, ITagCollection tagCollection, dynamic tagMappingDataAsDictionary, int oldRevision)
        {
            // Each entry's key is a variable or parameter name and its value is the number as
            // text; the cast further down assumes the dynamic argument is a Dictionary<string,
            // string>. Entries are applied one at a time, so if one throws, the entries before it
            // stay applied and the revision bump and save never run.
            foreach (dynamic tagMappingItem in tagMappingDataAsDictionary)
            {
                var variableParameterName = tagMappingItem.Key;
                // Parsing uses the invariant culture, so "1.5" reads the same on every
                // machine. Text that is not a number throws instead of being
                // skipped.
                if (!double.TryParse(tagMappingItem.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double variableParameterValue))
                {
                    throw new ArgumentException("Could not parse number");
                }

                // The name is resolved into a reference so that its cached reference name can be
                // compared with each mapping's variable reference. The match ignores case and
                // takes the first mapping found. Mappings with no variable reference never match.
                var variableParameterRef = new GenericReference(sim, variableParameterName);
                string varPrimaryKey = variableParameterRef.CachedReferenceName;
                var tagItem = tagCollection.TagMappings.Values.FirstOrDefault(tagItem =>
                    string.Equals(tagItem.VariableReference?.CachedReferenceName, varPrimaryKey, StringComparison.OrdinalIgnoreCase));
                if (tagItem == null)
                {
                    throw new ArgumentException("Could not find tag with variable/parameter: " + variableParameterName);
                }

                string useCVPathForParam;
                // The returned object is either a variable or a parameter, and the path flag is
                // passed through to whichever update runs. If the object is neither type, the
                // entry is silently ignored.
                var variableOrParameter = tagItem.GetVariableParam(out useCVPathForParam);

                var variableToUpdate = variableOrParameter as IVariableInstance;
                if (variableToUpdate != null)
                {
                    // Variables are updated in the simulation's current mode, so the write goes to
                    // that mode's value.
                    variableToUpdate.UpdateValue(variableParameterValue, true, ((ISimulationInternal)sim).CurrentSimulationMode, useCVPathForParam, false);
                }
                else
                {
                    var parameterToUpdate = variableOrParameter as IParameterInstance;
                    parameterToUpdate?.UpdateInstanceValue(variableParameterValue, true, true, useCVPathForParam, null, null);
                }
            }

            //we only want to update revision if something things were updated.
            if (((Dictionary<string, string>)tagMappingDataAsDictionary).Any())
            {
                sim.Revision++;
            }

            DirectAccessUtilMethods.AnalyzeSolveAndSaveSimulation(sim, false, oldRevision, true);
        }

        #region All Tag Mapping Properties in Serialize Json Format
        /// <summary>
        /// Get all Tag Mappings within a tag collection in Serialized Json String format
        /// </summary>
        private static string GetTagMappingPropertyValueAsSerializedValue(ISimulation sim, ITagCollection tagCollection, string[] tagNames, string propertyName)
        {
            var tagMappingInfo = string.Empty;
            var tagMappingPropertyValue = new string[] { };
            // The lock is held through ToArray and serialization, so the lazy Where and Select run
            // while the simulation cannot change.
            using (new RequiredSimLocker((ISimulationInternal)sim, true))
            {
                // A requested name matches a mapping by either the tag's full name or its short
                // name. Results follow the collection's mapping order, not the order of the
                // requested names.
                var filteredTagMappings = tagCollection.TagMappings.Where(tagMapping => tagNames.Contains(tagMapping.Value.Tag.FullName) || tagNames.Contains(tagMapping.Value.Tag.Name));
                // A property name not listed here leaves the empty array in place, so the method
                // returns "[]" rather than an empty string.
                switch (propertyName)
                {
                    case "TagScreenedValue":
                        tagMappingPropertyValue = filteredTagMappings.Select(tagMapping => GetDefaultBlankIfValueNull(tagMapping.Value.TagScreenedValue)).ToArray();
                        break;
                    case "TagIfBadQuality":
                        // Unlike the other cases, a blank bad-quality option is replaced by its
                        // default instead of by a blank.
                        tagMappingPropertyValue = filteredTagMappings.Select(tagMapping => GetDefaultValueIfBadQualityOptionsIsBlank(tagMapping.Value.TagIfBadQuality)).ToArray();
                        break;
                    case "TagLastGoodValue":
                        tagMappingPropertyValue = filteredTagMappings.Select(tagMapping => GetDefaultBlankIfValueNull(tagMapping.Value.TagLastGoodValue)).ToArray();
                        break;
                    case "Quality":
                        // Quality is always returned as text, including when the value is not
                        // null.
                        tagMappingPropertyValue = filteredTagMappings.Select(tagMapping => tagMapping.Value.GetTagQuality().ToString()).ToArray();
                        break;
                    case "Value":
                        tagMappingPropertyValue = filteredTagMappings.Select(tagMapping => GetDefaultBlankIfValueNull(tagMapping.Value.GetTagValue())).ToArray();
                        break;
                }
                tagMappingInfo = JsonConvert.SerializeObject(tagMappingPropertyValue);
            }
            return tagMappingInfo;
        }
        #endregion

        #region All Tag Collection Properties in Serialize Json Format
        /// <summary>
        /// Get all tag Mappings and Properties in Serialize Json String Format
        /// </summary>
        private static string GetTagCollectionInfoAsSerializedValue(ISimulation sim, ITagCollection tagCollection, string propertyName)
        {
            var tagMappingInfo = string.Empty;
            // A property name that matches no case skips serialization, and the method returns an
            // empty string.
            using (new RequiredSimLocker((ISimulationInternal)sim, true))
            {
                switch (propertyName)
                {
                    case "ITagCollection":
                        // This projection ignores the tagCollection argument and lists every
                        // collection in the simulation's external data manager, with the provider
                        // converted to text.
                        var tagCollectionNames = ((ISimulationInternal)sim).ExternalDataManager.TagCollections.Select(a => new { a.Name, a.Description, Provider = a.Provider.ToString(), a.Server, a.TagCollectionCheckStatus });
                        tagMappingInfo = JsonConvert.SerializeObject(tagCollectionNames);
                        break;
                    case "TagMappings":
                        // The anonymous objects are built lazily, so each getter runs during the
                        // serialization below, while the lock is still held.
                        var tagMappings = tagCollection.TagMappings.Values.Select(a => new
                        {
                            a.Name,
                            TagMappingId = a.ObjectId,
                            TagMappingStatus = a.Status,
                            a.ErrorMessage,
                            TagName = a.GetTagName(),
                            TagFullName = a.GetTagFullName(),
                            PIPoint = a.GetPIPointName(),
                            DataType = a.GetTagDataType(),
                            TagQuality = a.GetTagQuality().ToString(),
                            TagValue = a.GetTagValue(),
                            TagUOM = a.GetTagUOM(),
                            PIPointUOM = a.GetPIPointUOM(),
                            VarUOM = a.VarUOM,
                            VarValue = a.GetVariableValue(),
                            VariablePrimaryKey = a.GetVariablePrimaryKey(),
                            TimeStamp = a.GetTagTimeStamp()
                        });
                        tagMappingInfo = JsonConvert.SerializeObject(tagMappings);
                        break;
                    case "TagCollections":
                        // This case produces the same projection as the "ITagCollection" case.
                        var tagCollectionInfos = ((ISimulationInternal)sim).ExternalDataManager.TagCollections.Select(a => new { a.Name, a.Description, Provider = a.Provider.ToString(), a.Server, a.TagCollectionCheckStatus });
                        tagMappingInfo = JsonConvert.SerializeObject(tagCollectionInfos);
                        break;
                }
            }
            return tagMappingInfo;
        }
        #endregion

        /// <summary>
        /// Calculate if we can screen tags or not.
        /// </summary>
        private static bool CalculateScreenTagsResponse(ITagCollection tagCollection)
        {
            // Screening starts as allowed, and any one of the three checks below can turn it off.
            // Once false, it never switches back to true.
            var tagMappings = tagCollection.TagMappings.Values;
            var shouldScreenTagResponse = true;
            // A single mapping set to stop the simulation on bad quality is enough to block
            // screening.
            if (tagMappings.Any(t => t.TagIfBadQualitySetting == Ixvoto.Utilities.Utilities.TagIFQualityBadOptions.Stop_Simulation))
            {
                shouldScreenTagResponse = false;
            }

            // When a mapping has no tag, the lifted comparison with null is false, so that mapping
            // cannot block screening. For example, a tag value of 5 with a minimum of 10 and the
            // setting "report error" (compared ignoring case) returns false.
            if (tagMappings.Any(t => t.Tag?.VQT.Value < t.TagMinimumValue && t.TagMinOutOfRange.Equals("Report Error", StringComparison.OrdinalIgnoreCase)))
            {
                shouldScreenTagResponse = false;
            }

            // This is the mirror check for the maximum. A value exactly equal to the limit does
            // not count as out of range.
            if (tagMappings.Any(t => t.Tag?.VQT.Value > t.TagMaximumValue && t.TagMaxOutOfRange.Equals("Report Error", StringComparison.OrdinalIgnoreCase)))
            {
                shouldScreenTagResponse = false;
            }

            return shouldScreenTagResponse;
        }

        /// <summary>
        /// Update the Variable Primary Key on the given tag mapping.
        /// </summary>
        private static void UpdateVariablePrimaryKey(ISimulation sim, ITagMapping tagMapping, string variableParamName)
        {
            // The revision is read before the lock is taken and handed to the save. This path does
            // not analyze or solve the simulation and does not increment the revision.
            var oldRevision = sim.Revision;

            using (new RequiredSimLocker((ISimulationInternal)sim, false))
            {
                // Get the variable reference
                var newRef = new GenericReference(sim, variableParamName);

                // The mapping is repointed by a reference built from the given name, and the save
                // runs inside the same lock.
                tagMapping.UpdateVariable(newRef);

                DirectAccessUtilMethods.SaveSimulation(sim, oldRevision, true);
            }
        }
        #endregion
    }
}
