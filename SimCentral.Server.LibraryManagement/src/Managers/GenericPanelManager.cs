/*
 * Builds an ordered list of display item templates for one panel section from layout XML. The
 * layout comes either from a supplied document or from a '+section.xml' file in the shared
 * ThermoTypes folder. A supplied document can redirect through a File attribute to a '+'-prefixed
 * XML file, looked up first beside the document and then in ThermoTypes. Parsing walks the
 * section's Control, Indent and Unindent elements, tracks an indentation flag and numbers each
 * template. The result is exposed only through ToString and non-generic enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;

namespace SimCentral.Server.LibraryManagement.Managers
{
    public class GenericPanelManager : IEnumerable
    {
        private readonly string name;
        private readonly List<FluidDisplayItemTemplate> displayLayout;

        public GenericPanelManager(string thermoType, string section)
        {
            // For thermoType "Ideal" and section "Stream" the name is "Ideal Stream panel". An
            // empty thermoType gives "Stream panel" because Trim removes the leading space.
            name = (thermoType + " " + section + " panel").Trim();
            displayLayout = new List<FluidDisplayItemTemplate>();
        }

        public GenericPanelManager(string thermoType, string section, XmlDocument xmlDoc, string xmlFilePath, string modelTypesPath)
            : this(thermoType, section)
        {
            var workingXmlDocument = GetWorkingXmlDocument(xmlDoc, section, xmlFilePath, modelTypesPath);
            GetControlDefinitions(workingXmlDocument, section);
        }

        public GenericPanelManager(string thermoType, string section, string modelTypesPath)
            : this(thermoType, section)
        {
            var xmlDoc = GetCommonXmlDocument(Path.Combine(modelTypesPath, "ThermoTypes"), "+" + section + ".xml");
            // A missing or unreadable file leaves the panel with an empty layout rather than
            // failing.
            if (xmlDoc == null) return;

            GetControlDefinitions(xmlDoc, section);
        }

        private static XmlDocument GetWorkingXmlDocument(XmlDocument xmlDoc, string section, string xmlFilePath, string modelTypesPath)
        {
            var xn = xmlDoc.SelectSingleNode("/Layout/" + section + "[@File]") as XmlElement;
            if (xn == null)
                return xmlDoc;
            var file = xn.GetAttribute("File");
            if (string.IsNullOrWhiteSpace(file))
                return xmlDoc;
            // Drops folder and extension, so "Shared/Props.xml" and "+Props.txt" both become
            // "+Props.xml".
            file = Path.GetFileNameWithoutExtension(file);
            if (string.IsNullOrWhiteSpace(file))
                return xmlDoc;
            if (file[0] == '+')
                file += ".xml";
            else
                file = "+" + file + ".xml";

            // may have the same file as current xml files
            var workingXmlDoc = GetCommonXmlDocument(Path.GetDirectoryName(xmlFilePath), file);
            if (workingXmlDoc != null)
                return workingXmlDoc;

            // may be in shared thermo folder
            workingXmlDoc = GetCommonXmlDocument(Path.Combine(modelTypesPath, "ThermoTypes"), file);
            if (workingXmlDoc != null)
                return workingXmlDoc;

            return xmlDoc;
        }

        private static XmlDocument GetCommonXmlDocument(string folderPath, string fileName)
        {
            // Any failure, such as a missing or malformed file, comes back as null so the caller
            // can try the next location or fall back.
            try
            {
                var workingXmlDoc = new XmlDocument { XmlResolver = null };
                workingXmlDoc.LoadSecure(Path.Combine(folderPath, fileName));
                return workingXmlDoc;
            }
            catch
            {
                return null;
            }
        }

        private void GetControlDefinitions(XmlDocument workingDoc, string section)
        {
            var insideControl = false;
            var i = 0;
            var searchPath = "/Layout/" + section + "/";
            var searchString = searchPath + "Control | " + searchPath + "Indent | " + searchPath + "Unindent";
            // SelectNodes returns the union in document order, so Indent and Unindent affect only
            // the controls after them. For example, Control, Indent, Control, Unindent, Control
            // gives templates numbered 1, 2 and 3, with the flag false, true and false.
            foreach (var node in workingDoc.SelectNodes(searchString))
            {
                var xel = node as XmlElement;
                if (xel == null) continue;
                if (xel.Name == "Indent")
                {
                    insideControl = true;
                    continue;
                }
                if (xel.Name == "Unindent")
                {
                    insideControl = false;
                    continue;
                }
                if (!xel.HasAttributes) continue;

                // Elements without attributes were skipped above and use no number. A GroupBox is
                // itself created with the flag as it stood, and only the controls after it are
                // indented, until an Unindent.
                var template = new FluidDisplayItemTemplate(section, insideControl, xel, ++i);
                if (template.Control == Interfaces.FluidDisplayItemTemplateControlType.GroupBox)
                    insideControl = true;
                displayLayout.Add(template);
            }
        }

        public override string ToString()
        {
            return name;
        }

        public IEnumerator GetEnumerator()
        {
            return displayLayout.GetEnumerator();
        }
    }
}
