/*
 * Extension helpers that turn user edits and imported CSV rows into changes on a tag collection's
 * mappings, and that read a mapped variable's or parameter's value in a chosen unit. Import reads
 * a stream, skips its header, splits each line on commas and checks the column count, then hands
 * each row to UpdateTagMapping. UpdateTagMapping calls the per-mapping update methods, which set
 * the tag, the variable reference and the unit in turn. UpdateVariable and UpdateUOM look mappings
 * up by id and only log a warning when the id is absent. SimVarUOMAutoSelectionFromMappings picks
 * a simulation unit from the tag's unit through a unit-mapping table, falling back to the
 * variable's default unit.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems
{
	public static class ExtensionMethods
	{
		/// <summary>
		/// Tries "prefix 1", "prefix 2" and so on, building a primary key from this object's name
		/// key plus each candidate, and returns the first candidate whose key is not already in the
		/// collection; with two items already keyed "Stream 1" and "Stream 2", the result is
		/// "Stream 3".
		/// </summary>
		public static string GetUniqueName(this ISimObject @this, string collectionPrefix, IEnumerable<ISimObject> collection)
		{
			var existingNames = collection.Select(item => item.PrimaryKey).ToList();
			var counter = 0;
			string result = null;
			do
			{
				counter++;
				var nextName = "{0} {1}".FormatWith(collectionPrefix, counter);
				var nextPrimaryKey = new PrimaryKey((NameKey)@this.PrimaryKey, nextName);
				if (!existingNames.Contains(nextPrimaryKey))
				{
					result = nextName;
				}
			}
			while (result == null);
			return result;
		}

		/// <summary>
		/// Sets the mapping's tag from the latest search results, matching either the short or the
		/// full name case-insensitively; with no match, a new tag is built from the typed name so
		/// the user's input is still kept.
		/// </summary>
		public static void UpdateTag(this ITagCollection @this, long tagMappingId, string tagName)
		{
			void CreateNewTag(ITagCollection thisTagCollection, string actualTagName, ITagMapping tagMapping)
			{
				string sName = GetTagShortName(thisTagCollection, actualTagName);
				var tag = new Ixvoto.Utilities.Utilities.Tag
				{
					Name = sName,
					FullName = actualTagName
				};
				tagMapping.Tag = tag;
			}
			if (!@this.TagMappings.TryGetValue(tagMappingId, out ITagMapping tagMapping))
			{
				LogUtilities.LogWarning<long>("tag mapping Id not found = {0}", tagMappingId);
				return;
			}
			//Retrieve latest tag search result
			var tagFound = @this.SearchedTags.FirstOrDefault(a =>
			a.Name.Equals(tagName, StringComparison.OrdinalIgnoreCase) ||
			a.FullName.Equals(tagName, StringComparison.OrdinalIgnoreCase));
			if (tagFound != null)
			{
				tagMapping.Tag = tagFound;
				return;
			}
			LogUtilities.LogWarning<string>("No tag with matching full name in tag searched result = {0}", tagName);
			//Create a new tag in the mapping based on user input when there was no match with search result. Not ideal
			//as search result was flaky with case and ' in parenthesis but useful for existing application behavior until
			//search result has been fixed
			CreateNewTag(@this, tagName, tagMapping);
		}
        /// <summary>
        /// For OSIsoft PI, a path such as "db\elem|attr" is reduced to the text after the last
        /// backslash, "elem|attr"; a path that starts with a backslash, ends with a pipe, has no
        /// pipe, or has a backslash after the pipe is logged and returned unchanged; other
        /// providers always get the name back as given.
        /// </summary>
        public static string GetTagShortName(this ITagCollection @this, string tagName)
        {
            string actualTagName = tagName;
            if (@this.Provider == ExternalHistorianProviders.OsiPi)
            {
                int tagNameMaxBacklash = tagName.LastIndexOf('\\');
                int tagNameMaxPipe = tagName.IndexOf('|');
                // With no pipe IndexOf gives -1, so the backslash test is always true and the path
                // goes to the warning branch.
                if (!(tagName.StartsWith('\\') || tagName.EndsWith('|') || tagNameMaxBacklash >= tagNameMaxPipe))
                {
                    actualTagName = tagName.Split('\\').Last();
                }
                else
                {
                    LogUtilities.LogWarning<string>("OSIPI Attribute: Entered attribute's full path '{0}' is invalid.", tagName);
                }

            }

            return actualTagName;
        }

        /// <summary>
        /// The reference is stored first, because the unit selection below reads the variable back
        /// through this reference.
        /// </summary>
        public static void UpdateVariable(this ITagCollection @this, long tagMappingId, IReference variableReference)
		{
			if (!@this.TagMappings.TryGetValue(tagMappingId, out ITagMapping tagMapping))
			{
				LogUtilities.LogWarning<long>("tag mapping Id not found = {0}", tagMappingId);
				return;
			}
			tagMapping.VariableReference = variableReference;
            // Auto-selection needs both the owner's unit-mapping table and a tag whose unit it can
            // look up; without either, the variable's default unit is used.
            var simUomMappings = ((IExternalDataManager)@this.Owner).UOMMappings;

            if (simUomMappings != null && tagMapping.Tag != null)
            {
                SimVarUOMAutoSelectionFromMappings(tagMapping, simUomMappings);
                return;
            }

            tagMapping.VarUOM = tagMapping.GetVariableParam(out _)?.DefaultUnit;
        }

		public static void UpdateUOM(this ITagCollection @this, long tagMappingId, string varUOM)
		{
			if (!@this.TagMappings.TryGetValue(tagMappingId, out ITagMapping tagMapping))
			{
				LogUtilities.LogWarning<long>("tag mapping Id not found = {0}", tagMappingId);
				return;
			}
			tagMapping.VarUOM = varUOM;
		}

		private static readonly Regex SpecialCharsInNameValidator = new Regex(@"[\~!@#$%^&*()+=,;:\""\""\/|'{}?><,-]", RegexOptions.Compiled);

		/// <summary>
		/// Data rows must have 5 columns, or 7 for OSIsoft PI, to match the export layout; only
		/// Status, Tag Name, Sim Variable and Sim Units are read, so the Tag Units column and the
		/// two PI columns are ignored.
		/// </summary>
		public static void Import(this ITagCollection @this, Stream inStream)
		{
			var datapoints = new List<PropertyCollection>();
			var dataPerLines = GetDataPerLines(inStream);
			var dataPerLinesList = dataPerLines.Select(data => data.Split(",".ToCharArray()));

			foreach (var dataPerLine in dataPerLinesList)
			{
                // All rows are checked before any mapping changes, so one bad row throws before
                // the collection is touched.
                if ((@this.Provider == ExternalHistorianProviders.OsiPi &&
                    (dataPerLine.Length == 5 ||
                    dataPerLine.Length == 7
                    )
                    ) ||
                    dataPerLine.Length == 5
                   )
                {
                    var property = new PropertyCollection
                    {
                        new Property { Name = "Status", Value = new SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.Value { Item = dataPerLine[0] } },
                        new Property { Name = "TagName",  Value = new SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.Value { Item = dataPerLine[1] } },
                        new Property { Name = "VariablePrimaryKey",  Value = new SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.Value { Item = dataPerLine[3] } },
                        new Property { Name = "VarUOM",  Value = new SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.Value { Item = dataPerLine[4] } },
					};
                    datapoints.Add(property);
                }
                else
                {
                    throw new InvalidDataException("Application is unable to import the tag mapping table due incorrect columns headers. Please correct it by comparing with a exported tag mapping table and re-import corrected table.");
                }

            }
			var processedList = new List<long>();
			foreach (var datapoint in datapoints)
			{
				// A row reuses the first mapping with the same tag full name that this import has
				// not already updated, otherwise a new mapping is added; processedList keeps two
				// rows with one tag name from both landing on the same mapping.
				var tagMapping =
					@this.TagMappings.FirstOrDefault(t => t.Value.GetTagFullName() == datapoint[1].Value.GetString() && !processedList.Contains(t.Key)).Value
					?? @this.AddTagMapping();
				UpdateTagMapping(datapoint, tagMapping);
				processedList.Add(tagMapping.ObjectId);
			}
		}

        /// <summary>
        /// Returns the variable type or the parameter type, or an empty string when the container
        /// is neither kind, including null.
        /// </summary>
        public static string GetVariableParameterType(this IValueContainerInstance varParam)
        {
            var paramType = string.Empty;
            if (varParam is IVariableInstance varInst)
            {
                paramType = varInst.VarType;
            }
            else if (varParam is IParameterInstance paramInst)
            {
                paramType = paramInst.ParameterType;
            }
            return paramType;
        }

        /// <summary>
        /// Converts the stored value from its internal unit to the requested unit, or to the
        /// display unit when none is given; indexName picks the array element for non-scalar
        /// values. Exactly one of the out values is set when the container is a variable or a
        /// parameter; otherwise both are null and NaN is returned.
        /// </summary>
        public static double GetVariableParameterValue(this IValueContainerInstance varParam, string indexName, string tagMappingVarParamUOM, out IVariableInstance varInstance, out IParameterInstance paramInstance)
        {
            var targetUOM = string.IsNullOrEmpty(tagMappingVarParamUOM) ? varParam.DisplayUnits : tagMappingVarParamUOM;
            
			double sourceValue = double.NaN;

            if ((varInstance = varParam as IVariableInstance) != null)
            {
                sourceValue = UomConverter.Convert(targetUOM, varInstance.InternalUnit, varInstance.IsScalar ? varInstance.Value : varInstance.GetArrayElementValue(indexName), varInstance.VarType);
                paramInstance = null;
            }
            else if ((paramInstance = varParam as IParameterInstance) != null)
            {
                // A scalar parameter that cannot be converted to double gives NaN, and an array
                // element that cannot be found also gives NaN; a found element is parsed with the
                // invariant culture.
                var parameterValue = paramInstance.IsScalar ? paramInstance.InstanceValue.SafeConvertType<double>(double.NaN) : paramInstance.TryGetArrayElementValue(indexName, out var parameterEvaluatedValue) ? double.Parse(parameterEvaluatedValue.ToString(), CultureInfo.InvariantCulture) : double.NaN;
                sourceValue = UomConverter.Convert(targetUOM, paramInstance.InternalUnit, parameterValue, paramInstance.ParameterType);
                varInstance = null;
            }
            return sourceValue;
        }

        /// <summary>
        /// Reads all lines as ASCII and drops the first one, which is the header row written by the
        /// export.
        /// </summary>
        private static IEnumerable<string> GetDataPerLines(Stream inStream)
		{
			Collection<string> dataPerLines = new Collection<string>();
			using (StreamReader r = new StreamReader(inStream, System.Text.Encoding.ASCII))
			{
				string line;
				while ((line = r.ReadLine()) != null)
				{
					dataPerLines.Add(line);
				}
			}
			return dataPerLines.Skip(1);
		}

		/// <summary>
		/// Properties arrive in the order Import builds them, so the variable reference is set
		/// before VarUOM is handled; the VarUOM case needs that reference to find the variable
		/// type.
		/// </summary>
		private static void UpdateTagMapping(IEnumerable<Property> propertyCollection, ITagMapping tagMapping)
		{
			foreach (var property in propertyCollection)
			{
				switch (property.Name)
				{
					case "Status":
						// Only "Excluded" changes inclusion; any other or unparsable status leaves
						// the mapping as it is.
						if (Enum.TryParse(property.Value.GetString(), out TagMappingStatus tagMappingStatus) &&
							tagMappingStatus == TagMappingStatus.Excluded)
						{
							tagMapping.UpdateIsIncluded(false);
						}
						break;

					case "TagName":
						tagMapping.UpdateTag(property.Value.GetString());
						break;

					case "VariablePrimaryKey":
						var varPrimaryKey = property.Value.GetString();

						// An empty key, or one containing any character from
						// SpecialCharsInNameValidator, leaves the current variable reference
						// unchanged.
						if (!string.IsNullOrEmpty(varPrimaryKey) && !SpecialCharsInNameValidator.IsMatch(varPrimaryKey))
						{
							var genericRef = new GenericReference((Engineering.Simulations.ISimulation)tagMapping.TopObject, varPrimaryKey);
							tagMapping.UpdateVariable(genericRef);
						}
						break;

					case "VarUOM":
						var varUOM = property.Value.GetString();
						var varParam = tagMapping.VariableReference != null ? tagMapping.GetVariableParam(out _) : null;
						var paramInstance = varParam;

						// The file holds the unit's display name, which is turned into the
						// variable type's internal unit name; if that fails, the current unit is
						// kept.
						var varParameterUom = SystemVariableTypes.VariableTypes.TryGetValue(GetVariableParameterType(paramInstance), out VariableType varType) ? varType?.GetUomInternalName(varUOM) : null;
						if (!string.IsNullOrEmpty(varParameterUom))
						{
							tagMapping.UpdateUOM(varParameterUom);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Runs only for included mappings whose status is at most Warning; other mappings just get
		/// the default unit of their variable.
		/// </summary>
		public static void SimVarUOMAutoSelectionFromMappings(ITagMapping tagMapping, IReadOnlyDictionary<string, string> uomMappings)
		{
			// Falls back to the default unit and marks the mapping as Warning with the given
			// message, unless that unit equals the tag's unit ignoring case or is empty.
			void SetSimVarUOMAndStatus(ITagMapping tagMapping, string errorMessage)
			{
				tagMapping.VarUOM = tagMapping.GetVariableParam(out _)?.DefaultUnit;
				if (tagMapping.VarUOM != null)
				{
					if (tagMapping.VarUOM.Equals(tagMapping.Tag?.UOM, StringComparison.OrdinalIgnoreCase))
					{
						return;
					}
				}
				if (!string.IsNullOrEmpty(tagMapping.VarUOM))
				{
					tagMapping.Status = TagMappingStatus.Warning;
					tagMapping.ErrorMessage = errorMessage;
				}

			}
			if (tagMapping.IsIncluded && tagMapping.Status <= TagMappingStatus.Warning)
			{
				if (!string.IsNullOrEmpty(tagMapping.Tag?.UOM) && uomMappings.TryGetValue(tagMapping.Tag.UOM, out string uomMappingsValue))
				{
					var varParam = tagMapping.VariableReference != null ? tagMapping.GetVariableParam(out _) : null;
					if (varParam != null)
					{
						// The tag's unit is mapped through the table, then resolved to an internal
						// unit name of the variable's type; if that gives nothing, the fallback
						// warning is used.
						if ((SystemVariableTypes.VariableTypes != null) && (SystemVariableTypes.VariableTypes.TryGetValue(GetVariableParameterType(varParam), out VariableType varType)))
						{
							var autoSelectedVarUOM = varType?.GetUomInternalName(uomMappingsValue);

							if (!string.IsNullOrEmpty(autoSelectedVarUOM))
							{
								tagMapping.VarUOM = autoSelectedVarUOM;
								return;
							}
						}
						SetSimVarUOMAndStatus(tagMapping, "Configured Sim Units do not match auto fill setting.");
						return;
					}
					// No variable is resolved here, so this sets the unit to the default unit when
					// one is available and otherwise clears it.
					tagMapping.VarUOM = tagMapping.GetVariableParam(out _)?.DefaultUnit;
					return;
				}
				SetSimVarUOMAndStatus(tagMapping, "The Tag Unit is not present in the UOM mapping file.");
				return;
			}
			tagMapping.VarUOM = tagMapping.GetVariableParam(out _)?.DefaultUnit;
		}
	}
}
