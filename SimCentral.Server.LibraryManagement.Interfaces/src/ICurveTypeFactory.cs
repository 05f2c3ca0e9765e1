/*
 * Builds a curve type from an XML element under the given owner.
 */
using System.Xml.Linq;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface ICurveTypeFactory
    {
        ICurveType CreateFromXml(ISimObject owner, XElement element);
    }
}
