/*
 * Builds an XML element describing a tag collection and its tag mappings from plain value structs.
 * AssembleTagCollectionXmlMsg creates a root element named by ItemTypeString in the given
 * namespace and keeps any caller-supplied elements as its first children.
 * AssembleTagCollectionDefinitionData then appends the collection fields, and
 * AssembleTagMappingsData appends a TagMappings block when mappings exist. Name and Provider are
 * always written. Other fields are written only when they carry information, so empty text,
 * default screening choices, a false AlwaysUseCurrentDateTime and a true IsIncluded produce no
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems
{
    public static class TagCollectionImportExport
    {
        public static XElement AssembleTagCollectionXmlMsg(XNamespace ns, TagCollectionInfo tagCollectionInfo, params XElement[] elements)
        {
            // The null content argument adds nothing, so the caller's elements become the first
            // children and the definition data is appended after them.
            var rootElement = new XElement(ns + tagCollectionInfo.ItemTypeString, null, elements);
            TagCollectionImportExport.AssembleTagCollectionDefinitionData(ns, tagCollectionInfo, rootElement);

            return rootElement;
        }

        internal static void AssembleTagCollectionDefinitionData(XNamespace ns, TagCollectionInfo tagCollectionInfo, XElement rootElement)
        {
            // Name and Provider are written even when null or empty, giving an empty element; the
            // other collection fields below are skipped when null, empty or whitespace.
            rootElement.Add(new XElement(ns + "Name", tagCollectionInfo.Name));
            if (!string.IsNullOrWhiteSpace(tagCollectionInfo.Description))
            {
                rootElement.Add(new XElement(ns + "Description", tagCollectionInfo.Description));
            }

            rootElement.Add(new XElement(ns + "Provider", tagCollectionInfo.Provider));
            if (!string.IsNullOrWhiteSpace(tagCollectionInfo.Server))
            {
                rootElement.Add(new XElement(ns + "Server", tagCollectionInfo.Server));
            }

            if (!string.IsNullOrWhiteSpace(tagCollectionInfo.AFRoot))
            {
                rootElement.Add(new XElement(ns + "AFRoot", tagCollectionInfo.AFRoot));
            }

            if (!string.IsNullOrWhiteSpace(tagCollectionInfo.StartDateTime))
            {
                rootElement.Add(new XElement(ns + "StartDateTime", tagCollectionInfo.StartDateTime));
            }

            if (!string.IsNullOrWhiteSpace(tagCollectionInfo.TimeSpan))
            {
                rootElement.Add(new XElement(ns + "Span", tagCollectionInfo.TimeSpan));
            }

            // Only true is written, as the element text "true"; a false flag leaves no element at
            // all.
            if (tagCollectionInfo.AlwaysUseCurrentDateTime)
            {
                rootElement.Add(new XElement(ns + "AlwaysUseCurrentDateTime", tagCollectionInfo.AlwaysUseCurrentDateTime));
            }

            // TagMappings is read without a null check, so it must be set before export; an empty
            // list yields no TagMappings element.
            if (tagCollectionInfo.TagMappings.Count > 0)
            {
                AssembleTagMappingsData(ns, tagCollectionInfo, rootElement);
            }
        }

        internal static void AssembleTagMappingsData(XNamespace ns, TagCollectionInfo tagCollectionInfo, XElement rootElement)
        {
            // The container is attached to the root before it is filled; since the root holds this
            // same instance, mappings added in the loop still appear in the output.
            var tagMappingsElement = new XElement(ns + "TagMappings");
            rootElement.Add(tagMappingsElement);
            foreach (var tagMappingInfo in tagCollectionInfo.TagMappings)
            {
                var tagMappingElement = new XElement(ns + "TagMapping");

                // Mapping strings use IsNullOrEmpty rather than the IsNullOrWhiteSpace used at
                // collection level, so a whitespace-only value is still written here.
                if (!string.IsNullOrEmpty(tagMappingInfo.TagFullName))
                {
                    tagMappingElement.Add(new XElement(ns + "TagFullName", tagMappingInfo.TagFullName));
                }
                if (!string.IsNullOrEmpty(tagMappingInfo.TagName))
                {
                    tagMappingElement.Add(new XElement(ns + "TagName", tagMappingInfo.TagName));
                }
                // IsIncluded is handled the reverse way from the other fields: only an excluded
                // mapping writes the element, with the text "false".
                if (!tagMappingInfo.IsIncluded)
                {
                    tagMappingElement.Add(new XElement(ns + "IsIncluded", tagMappingInfo.IsIncluded));
                }
                if (!string.IsNullOrEmpty(tagMappingInfo.UOM))
                {
                    tagMappingElement.Add(new XElement(ns + "UOM", tagMappingInfo.UOM));
                }
                if (!string.IsNullOrEmpty(tagMappingInfo.VarName))
                {
                    tagMappingElement.Add(new XElement(ns + "VarName", tagMappingInfo.VarName));
                }
                if (!string.IsNullOrEmpty(tagMappingInfo.VarUOM))
                {
                    tagMappingElement.Add(new XElement(ns + "VarUOM", tagMappingInfo.VarUOM));
                }

                // Each screening setting is dropped when it equals its default under ordinal
                // comparison. For example, a TagMinOutOfRange of "Clip" is omitted while "clip" is
                // written, and the numeric limits are omitted when they hold the text "NaN".
                AddTagMappingElement(ns, tagMappingElement, "TagScreenedValue", tagMappingInfo.TagScreenedValue, "NaN");
                AddTagMappingElement(ns, tagMappingElement, "TagLastGoodValue", tagMappingInfo.TagLastGoodValue, "NaN");
                AddTagMappingElement(ns, tagMappingElement, "TagMinimumValue", tagMappingInfo.TagMinimumValue, "NaN");
                AddTagMappingElement(ns, tagMappingElement, "TagMaximumValue", tagMappingInfo.TagMaximumValue, "NaN");
                AddTagMappingElement(ns, tagMappingElement, "TagMinOutOfRange", tagMappingInfo.TagMinOutOfRange, "Clip");
                AddTagMappingElement(ns, tagMappingElement, "TagMaxOutOfRange", tagMappingInfo.TagMaxOutOfRange, "Clip");
                AddTagMappingElement(ns, tagMappingElement, "TagIfBadQuality", tagMappingInfo.TagIfBadQuality, "Use Last Good Value");

                tagMappingsElement.Add(tagMappingElement);
            }
        }

        /// <summary>
        /// Adds propertyName only when propertyValue is non-empty and differs exactly from
        /// defaultValue.
        /// </summary>
        private static void AddTagMappingElement(XNamespace ns, XContainer tagMappingElement, string propertyName, string propertyValue, string defaultValue)
        {
            if (!string.IsNullOrEmpty(propertyValue) && !propertyValue.Equals(defaultValue, StringComparison.Ordinal))
            {
                tagMappingElement.Add(new XElement(ns + propertyName, propertyValue));
            }
        }

        /// <summary>
        /// Value-type snapshot of one collection read by the assembly methods. Apart from the
        /// mapping list and AlwaysUseCurrentDateTime every field is text, and TimeSpan is written
        /// under the element name Span.
        /// </summary>
        public struct TagCollectionInfo
        {
            public IList<TagMappingInfo> TagMappings { get; set; }

            public string ItemTypeString;

            public string Name;
            public string Description;
            public string Provider;

            public string Server;
            public string StartDateTime;
            public string TimeSpan;
            public string AFRoot;

            public bool AlwaysUseCurrentDateTime;
        }

        /// <summary>
        /// One mapping row whose value and screening fields are text, so they can be compared with
        /// the default strings before export.
        /// </summary>
        public struct TagMappingInfo
        {
            public string TagName;
            public string TagFullName;
            public string UOM;
            public bool IsIncluded;
            public string VarName;
            public string VarUOM;
            public string TagScreenedValue;
            public string TagLastGoodValue;
            public string TagMinimumValue;
            public string TagMaximumValue;
            public string TagMinOutOfRange;
            public string TagMaxOutOfRange;
            public string TagIfBadQuality;
        }
    }
}
