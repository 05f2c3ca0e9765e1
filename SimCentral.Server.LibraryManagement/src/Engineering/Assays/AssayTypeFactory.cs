/*
 * Builds an assay type from an XML element. The Type child in the schema namespace supplies the
 * key, and when that is missing a unique name is generated. The new object is then filled from the
 * same element by the load visitor.
 */
using System;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Assays
{

    public static class AssayTypeFactory
    {
        public static IAssayType CreateFromXml(ISimObject owner, XElement element)
        {
            var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            var key = (string)element.Element(ns + "Type");
            if (key == null)
            {
                // The owner is only checked for being a Library here, so any other owner with no
                // Type element passes a null key to the constructor.
                if (owner is Library library)
                {
                    key = library.UniqueName("AssayType");
                }
            }

            var assayType = new AssayType(owner, key, true);
            LoadFromXmlVisitor.LoadFrom(assayType, element);

            return assayType;
        }
    }
}
