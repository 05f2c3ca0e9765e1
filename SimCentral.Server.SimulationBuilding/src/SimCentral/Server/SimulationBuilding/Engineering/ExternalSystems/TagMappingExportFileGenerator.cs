/*
 * Writes a collection's tag mappings as comma-separated text and returns it as a UTF-8 in-memory
 * stream. The first line holds the column headers, and each mapping follows on its own line in
 * ascending key order, with one value per column in the same order as the headers. OSIsoft PI
 * collections get two extra PI point columns, giving the seven-column layout that the import
 * accepts. Null attribute values become empty cells.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems
{
    public sealed class TagMappingExportFileGenerator
    {
        readonly ITagCollection tagCollection;

        const string PIPoint = "PI Point";
        const string PIPointUOM = "PI Point UOM";

        public TagMappingExportFileGenerator(ITagCollection tagCollectionObj)
        {
            tagCollection = tagCollectionObj;
        }

        /// <summary>
        /// Builds the full text in memory and returns a new stream positioned at its start.
        /// </summary>
        public Stream Export()
        {
            var stringBuilder = new StringBuilder();
            AddTagMappingCollection(ref stringBuilder);
            return new MemoryStream(Encoding.UTF8.GetBytes(stringBuilder.ToString()));
        }

        void AddTagMappingCollection(ref StringBuilder data)
        {
            AddModelNamesRowHeaders(ref data);
            AddTagMappingData(ref data);
        }

        IList<string> GetTagMappingColumns()
        {
            // The first five names are also the keys GetAttributeValue switches on, so renaming
            // one here needs the matching case changed there.
            var columns = new List<string>(5) { "Status", "Tag Name", "Tag Units", "Sim Variable", "Sim Units" };
            if (tagCollection.Provider == ExternalHistorianProviders.OsiPi)
            {
                columns.AddRange(new List<string>() { PIPoint, PIPointUOM});
            }
            return columns;
        }

        void AddTagMappingData(ref StringBuilder data)
        {
            var tagMappingAttributes = new ArrayList();
            var orderedColumns = GetTagMappingColumns();
            var orderedEntries = tagCollection.TagMappings.OrderBy(a => a.Key).Select(s => s.Value).ToList();
            var lastIndex = orderedEntries.Count;
            for (int i = 0; i < lastIndex; i++)
            {
                // Each row starts with a line break, so there is no trailing blank line; a null
                // entry still leaves an empty line.
                data.AppendLine();
                var propertyCollection = orderedEntries[i];
                if (propertyCollection != null)
                {
                    tagMappingAttributes.Clear();
                    for (int j = 0; j < orderedColumns.Count; j++)
                    {
                        var attribute = orderedColumns[j];
                        // For the Sim provider the PI point columns are skipped in data rows; the
                        // header row gets no such filter.
                        if (tagCollection.Provider != ExternalHistorianProviders.Sim || (!PIPoint.Equals(attribute, StringComparison.Ordinal) && !PIPointUOM.Equals(attribute, StringComparison.Ordinal)))
                        {
                            object value = string.Empty;
                            string attributeValue = GetAttributeValue(propertyCollection, attribute);
                            if (attributeValue != null)
                            {
                                value = attributeValue;
                            }
                            tagMappingAttributes.Add(value);
                        }
                    }
                    data.Append(string.Join(",", tagMappingAttributes.ToArray()));
                }
            }
        }

        /// <summary>
        /// Unknown column names give an empty string, and missing tags or references give null,
        /// which the caller writes as an empty cell.
        /// </summary>
        static string GetAttributeValue(ITagMapping tagMapping, string attributeName)
        {
            switch (attributeName)
            {
                case "Status":
                    return tagMapping.Status.ToString();

                case "Tag Name":
                    return tagMapping.Tag?.FullName;

                case "Tag Units":
                    return tagMapping.Tag?.UOM;

                case "Sim Variable":
                    return tagMapping.VariableReference?.CachedReferenceName;

                case "Sim Units":
                    return GetSimVariableUnit(tagMapping);

                case PIPoint:
                    return tagMapping.Tag?.PIPointName;

                case PIPointUOM:
                    return tagMapping.Tag?.PIPointUOM;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// With no resolved variable the cell is empty; a chosen unit is shown through its display
        /// name from the variable type, otherwise the variable's internal unit is written.
        /// </summary>
        static string GetSimVariableUnit(ITagMapping tagMapping)
        {
            var varParam = tagMapping.VariableReference != null ? tagMapping.GetVariableParam(out _) : null;

            if (varParam == null)
            {
                return string.Empty;
            }
            else if (!string.IsNullOrEmpty(tagMapping.VarUOM))
            {
                return SystemVariableTypes.GetVariableTypeObject(((NewCode.VariableWrapper)varParam).VarType)?.GetUomDisplayName(tagMapping.VarUOM);
            }
            return varParam.InternalUnit;
        }

        void AddModelNamesRowHeaders(ref StringBuilder data)
        {
            var rowData = GetTagMappingColumns();
            data.Append(string.Join(",", rowData));
        }        
    }
}
