/*
 * Helpers for XML export: one maps an XmlVersion to its schema namespace text, and the others
 * declare an "info" prefix on a root element. That prefix is bound to the root's own namespace
 * with "/Informational" appended. The XDocument overload checks that a root exists, then hands off
 * to the XElement overload.
 */
using System;
using System.Xml.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.Shared
{
    public static class ExportUtilities
    {
        public enum XmlVersion
        {
            Version1,
            Version2,
            V1 = Version1,
            V2 = Version2
        }

        public const string Schema1Text = "http://ZaldeLin.Com/NextGenSim/Schema1.0.0";
        public const string Schema2Text = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
        /// <summary>
        /// Appends "/Informational" to the namespace name, so a namespace "a" gives
        /// "a/Informational". The string converts implicitly to an XNamespace.
        /// </summary>
        public static XNamespace InformationalNamespace(this XNamespace ns)
        {
            return ns.NamespaceName + "/Informational";
        }

        public static void AddInformationNamespacePrefix(XDocument document)
        {
            var rootNode = document.Root;
            if (rootNode == null)
            {
                throw new ArgumentException("xml document is empty", nameof(document));
            }

            AddInformationNamespacePrefix(rootNode);
        }

        public static void AddInformationNamespacePrefix(XElement rootNode)
        {
            rootNode.ThrowIfNullArgument(nameof(rootNode));
            // Adds an xmlns:info declaration to the root. Calling this twice on one element adds a
            // second attribute with the same name, which XElement.Add rejects.
            rootNode.Add(new XAttribute(XNamespace.Xmlns + "info", InformationalNamespace(rootNode.Name.Namespace).ToString()));
        }

        public static string GetSchemaUriText(XmlVersion xmlVersion)
        {
            switch (xmlVersion)
            {
                case XmlVersion.Version1:
                    return Schema1Text;
                case XmlVersion.Version2:
                    return Schema2Text;
                // V1 and V2 share the values of Version1 and Version2, so only other integers cast
                // to XmlVersion reach this branch.
                default:
                    throw new DoesNotExecuteException("unknown XML version (xmlVersion = " + xmlVersion + ")");
            }
        }
    }
}
