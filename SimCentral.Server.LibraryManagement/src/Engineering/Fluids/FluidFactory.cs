/*
 * Builds a FluidType from one XML element in a fixed schema namespace. It picks a name, then a
 * class name from a direct Class child or from one nested under Configuration. LoadFromXmlVisitor
 * then fills the object, and OldReducedComponents is emptied. Null is returned only when
 * Configuration exists but holds no non-empty Class.
 */
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.Shared;
using System;
using System.Xml.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    public static class FluidFactory
    {
        public static FluidType CreateFromXml(ISimObject owner, XElement element)
        {
            XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            var name = (string)element.Element(ns + "Type");
            // A missing Type gets a generated unique name only when the owner is a Library;
            // otherwise the name stays null.
            if (name == null)
            {
                if (owner as Library is Library library)
                {
                    name = library.UniqueName("FluidType");
                }
            }

            FluidType fluidType = null;
            var fluidTypeClassName = (string)element.Element(ns + "Class");

            if (!string.IsNullOrEmpty(fluidTypeClassName))
            {
                fluidType = new FluidType(owner, name, fluidTypeClassName);
            }
            else
            {
                var configuration = element.Element(ns + "Configuration");
                // Only a wholly absent Configuration falls back to an empty class name.
                if (configuration != null)
                {
                    fluidTypeClassName = (string)configuration.Element(ns + "Class");
                    if (!string.IsNullOrEmpty(fluidTypeClassName))
                    {
                        fluidType = new FluidType(owner, name, fluidTypeClassName);
                    }
                }
                else
                {
                    fluidType = new FluidType(owner, name, String.Empty);
                }
            }

            if (fluidType != null)
            {
                LoadFromXmlVisitor.LoadFrom(fluidType, element);
                // Emptied after loading, so anything the visitor placed here is discarded.
                fluidType.OldReducedComponents?.Clear();

                return fluidType;
            }

            return null;
        }
    }
}
