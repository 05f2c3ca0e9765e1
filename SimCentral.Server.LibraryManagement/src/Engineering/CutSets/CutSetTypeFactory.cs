using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.CutSets
{
    /// <summary>
    /// Factory to create CutSets
    /// </summary>
    public static class CutSetTypeFactory
    {
        /// <summary>
        /// API to create and initialize a new cutSetType from a cutSetType xml element.
        /// </summary>
        /// <param name="owner">The owner of this new cutSetType</param>
        /// <param name="element">An xml element containing the state for this cutSetType.</param>
        /// <returns></returns>
        public static ICutSetType CreateFromXml(ISimObject owner, XElement element)
        {
            // The "Type" element is read from this schema namespace. An element in any other
            // namespace is not found.
            var xmlNamespace = (XNamespace) @"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            var name = (string) element.Element(xmlNamespace + "Type");

            // If the element has no name and the owner is a Library, a unique "CutSetType" name is
            // generated. Otherwise the name stays null.
            if (name == null && owner is Library library)
                name = library.UniqueName( "CutSetType");

            // fromXml is true so that no default segments are created before the loader fills the
            // state from the element.
            var cutSetType = new CutSetType(owner, name, true);
            LoadFromXmlVisitor.LoadFrom(cutSetType, element);
            return cutSetType;
        }
    }
}
