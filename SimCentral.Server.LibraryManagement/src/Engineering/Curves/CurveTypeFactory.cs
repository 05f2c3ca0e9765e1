using System.ComponentModel.Composition;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
namespace SimCentral.Server.LibraryManagement.Engineering.Curves
{
    /// <summary>
    /// Factory for CurveType objects
    /// </summary>
    [Export(typeof(ICurveTypeFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CurveTypeFactory : ICurveTypeFactory
    {
        /// <summary>
        /// Creates a new CurveType object from the XElement passed
        /// </summary>
        ICurveType ICurveTypeFactory.CreateFromXml(ISimObject owner, XElement element)
        {
            return CreateFromXml(owner, element);
        }

        /// <summary>
        /// Creates a new CurveType object from the XElement passed
        /// </summary>
        /// <param name="owner">Parent of new Curve.</param>
        /// <param name="element">XML element to read from.</param>
        /// <returns>New curve.</returns>
        internal static ICurveType CreateFromXml(ISimObject owner, XElement element)
        {
            XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            // The curve name comes from the Type element, not Name; a missing element gives null.
            string curveTypeName = (string)element.Element(ns + "Type");

            // Curve Instances in LqdLib and Thermolib xml doesn't have XmlTags.Type defined because they cannot be renamed on canvas. 
            // Curves in class as Instance nodes can have XmlTags.Type since they could have been renamed
            if (curveTypeName == null)
            {
                // check for a null variable, and if so it means it's curve instance
                Library library = owner as Library;
                // Only a Library owner gets a generated name; any other owner leaves the name
                // null.
                if (library != null)
                {
                    curveTypeName = library.UniqueName("CurveType");
                }
            }

            // fromXml is true so no default variables or table are created; everything comes from
            // the element.
            CurveType curve = new CurveType(owner, curveTypeName, true);
            
            // Evolve the modified curve data to match the current xml schema. 
            CurveEvolveMethods.EvolveCurveInterpolationTypeValue(element);
        
            LoadFromXmlVisitor.LoadFrom(curve, element);
            return curve;
        }
    }
}
