using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Names of the simulation file's outer XML as the model loader reads it: the schema namespace (used both
    /// as an XPath prefix's URI and to make element names), element and attribute names, and the marks of an
    /// element index in a name ("Var[2]").
    /// </summary>
    public static class OuterXml
    {
        public static class Schema
        {
            public static readonly SchemaNamespace Namespace = new SchemaNamespace(NxgFileConstants.NamespaceV2);
        }

        public static class Tag
        {
            public const string Name = "Name";

            public const string Parameters = "Parameters";

            public const string Parameter = "Parameter";

            public const string Variables = "Variables";

            public const string Variable = "Variable";
        }

        public static class Library
        {
            /// <summary>The Library element's attribute holding the library version (AddLibraryTag writes it).</summary>
            public const string Version = "Version";
        }

        public static class Value
        {
            public const char IndexOpenMark = '[';

            public const char IndexCloseMark = ']';
        }

        /// <summary>The schema namespace, usable as its URI (a string) or as an XNamespace.</summary>
        public sealed class SchemaNamespace
        {
            private readonly XNamespace ns;

            public SchemaNamespace(string uri)
            {
                this.ns = uri;
            }

            public static implicit operator string(SchemaNamespace schemaNamespace) => schemaNamespace.ns.NamespaceName;

            public static implicit operator XNamespace(SchemaNamespace schemaNamespace) => schemaNamespace.ns;

            public static XName operator +(SchemaNamespace schemaNamespace, string localName) => schemaNamespace.ns + localName;
        }
    }
}
